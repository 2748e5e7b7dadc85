/*
 * Backs a confirmation popup that shows a win-streak reward and offers a choice between giving up
 * the play-on and keeping playing. Start picks the reward tier that matches the player's current
 * resettable streak count and passes it to the view. It then subscribes to the view's two button
 * events, and OnDestroy removes the same handlers. Close pops the UI state and then surrenders the
 * play-on through the lose system. Keep playing only closes the modal.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using Fentaza.Dreamscapes;
using UI = Fentaza.Dreamscapes.UI;

public class WinStreakLoseConfirmationWindowViewController : MonoBehaviour, IConfirmPlayOnWindow
{
  [Inject] BookKeepingMatchThreeData bookKeepingMatchThreeData;
  [Inject] BookKeepingLoadData bookKeepingLoadData;
  [Inject] BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;
  [Inject] UI.UIEvent _uiEvent;
  [Inject] LoseSystem _loseSystem;

  WinStreakLoseConfirmationWindowView winStreakLoseConfirmationWindowView;

  private void Awake()
  {
    // Cached in Awake so the view exists before Start subscribes and OnDestroy unsubscribes; the
    // view must sit on the same GameObject.
    winStreakLoseConfirmationWindowView = GetComponent<WinStreakLoseConfirmationWindowView>();
  }

  private void Start()
  {
    InitRewardData();
    winStreakLoseConfirmationWindowView.onCloseButtonClickedEvent += HandleOnCloseButtonClicked;
    winStreakLoseConfirmationWindowView.onKeepPlayingButtonClickedEvent += HandleOnKeepPlayingButtonClicked;
  }

  private void OnDestroy()
  {
    winStreakLoseConfirmationWindowView.onCloseButtonClickedEvent -= HandleOnCloseButtonClicked;
    winStreakLoseConfirmationWindowView.onKeepPlayingButtonClickedEvent -= HandleOnKeepPlayingButtonClicked;
  }

  public void ShowConfirmPlayOnWindow()
  {
  }

  void InitRewardData()
  {
    // With no win streak loaded, SetRewardData is never called and the view keeps its prefab
    // state.
    if (bookKeepingLoadData.IsWinStreakExists)
    {
      int count = bookKeepingLoadData.bloomTheFlowerWinStreakData.winStreakData.Count;

      for (int i = 0; i < count; i++)
      {
        bool isWinStreakCompleted = bookKeepingMatchThreeData.originWinStreakResetableCount >= bookKeepingLoadData.bloomTheFlowerWinStreakData.winStreakData[i].winStreakCount;
        // Tiers 1, 3, 5 with streak 3 match index 1 exactly; streak 7 matches nothing exactly but
        // completes the last tier, so index 2 is shown; streak 2 shows nothing. If several tiers
        // match, each match calls SetRewardData and the last one wins.
        bool isWinStreak = bookKeepingMatchThreeData.originWinStreakResetableCount == bookKeepingLoadData.bloomTheFlowerWinStreakData.winStreakData[i].winStreakCount || (isWinStreakCompleted && i == count-1);

        if (isWinStreak)
        {
          winStreakLoseConfirmationWindowView.SetRewardData(bookKeepingLoadData.bloomTheFlowerWinStreakData.winStreakData[i]);
        }
      }
    }
  }

  void HandleOnCloseButtonClicked()
  {
    _uiEvent.TriggerChangeActiveState(UI.EnumButtonBehavior.PopState, UI.EnumState.None);

    _loseSystem.SurrenderPlayOn();
  }

  void HandleOnKeepPlayingButtonClicked()
  {
    _uiEvent.CloseModal();
  }

}
