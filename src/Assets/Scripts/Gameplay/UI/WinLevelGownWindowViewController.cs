/*
 * Shows the win-level gown progress window. On enable it refreshes the view from the current
 * reward action data and the player's gown win count, then subscribes to the bookkeeping progress
 * value. Each progress value updates the bar and the count of gown checkpoints won, and later
 * values also animate the checkpoint reached. A show-UI signal for the win-level progress bar
 * triggers another refresh. The listener and subscriptions are removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;
using UniRx;
using Fentaza.Dreamscapes;
using UI = Fentaza.Dreamscapes.UI;

[RequireComponent(typeof(WinLevelGownWindowView))]
public class WinLevelGownWindowViewController : MonoBehaviour
{
  [Inject] GlobalWinLevelRewardSystem globalWinLevelRewardSystem;
  [Inject] PlayerStateData playerStateData;
  [Inject] RewardSpriteData rewardSpriteData;
  [Inject] ShowUISignal showUISignal;
  [Inject] BookKeepingUIWinLevelData bookKeepingUIWinLevelData;

  WinLevelGownWindowView _winLevelGownWindowView;
  CompositeDisposable disposables;

  bool init;

  private void Awake()
  {
    _winLevelGownWindowView = GetComponent<WinLevelGownWindowView>();
    disposables = new CompositeDisposable();
  }

  private void OnEnable()
  {
    showUISignal.Listen(HandleShowUI);

    RefreshData();

    bookKeepingUIWinLevelData.playerWinLevelProgress.Subscribe((progress) =>
    {
      _winLevelGownWindowView.SetProgress(progress);

      int checkpointWonCount = globalWinLevelRewardSystem.GetCheckpointWonCount((int)progress);
      _winLevelGownWindowView.RefreshGown(checkpointWonCount);

      // the observable also fires once on subscribe, so the first value is not animated
      if(!init)
      {
        init = true;
      }
      else
      {
        int animatingCheckpointIndex = globalWinLevelRewardSystem.GetCheckpointIndexBasedOnWinCount(progress);
        _winLevelGownWindowView.AnimateGownBasedOnWinCount(animatingCheckpointIndex);
      }
      

    }).AddTo(disposables);
  }

  private void OnDisable()
  {
    showUISignal.Unlisten(HandleShowUI);
    // Clear disposes the subscriptions but keeps the CompositeDisposable usable, so the next
    // OnEnable can add to it again.
    disposables.Clear();
  }

  void HandleShowUI(UI.EnumState enumState)
  {
    if(enumState == UI.EnumState.WinLevel_Progress_Bar)
    {
      RefreshData();
    }
  }

  void RefreshData()
  {
    WinLevelRewardActionData data = globalWinLevelRewardSystem.GetCurrentWinLeveRewardActionData();
    
    // The view is fetched again if the cached reference is missing; if the component still isn't
    // found, the refresh is skipped.
    if(_winLevelGownWindowView == null)
    {
      _winLevelGownWindowView = GetComponent<WinLevelGownWindowView>();
    }

    if (_winLevelGownWindowView != null)
    {
      _winLevelGownWindowView.RefreshData((int)playerStateData.playerGownWinLevelCount.Value, data);
    }
  }
}
