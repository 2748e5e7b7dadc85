/*
 * Fills the win-streak window each time it becomes active from the win-streak data stored in the
 * shared UI bookkeeping value. It starts the expiry timer, clears old rows and adds one row per
 * tier. A tier counts as achieved once the player's resettable streak reaches its count, and one
 * tier may be flagged as the current one. Play opens the loadout window and Close pops the UI
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UI = Fentaza.Dreamscapes.UI;

/// <summary>
/// UIWindowBehaviour is not required by this attribute, yet OnEnable dereferences it, so the prefab
/// must carry it.
/// </summary>
[RequireComponent(typeof(WinStreakWindowView))]
public class WinStreakWindowViewController : MonoBehaviour
{
  [Inject] UI.UIEvent _uiEvent;

  [Inject] BookKeepingUiData bookKeepingUiData;
  [Inject] PlayerStateData playerStateData;

  UIWindowBehaviour uiWindowBehaviour;
  WinStreakWindowView winStreakWindowView;

  List<WinStreakLayoutElementViewController> layoutElements;

  private void Awake()
  {
    uiWindowBehaviour = GetComponent<UIWindowBehaviour>();
    winStreakWindowView = GetComponent<WinStreakWindowView>();

    // Created in Awake because Awake runs before OnEnable and before the window can become active.
    layoutElements = new List<WinStreakLayoutElementViewController>();
  }

  private void OnEnable()
  {
    winStreakWindowView.onPlayButtonClicked += WinStreakWindowView_onPlayButtonClicked;
    winStreakWindowView.onCloseButtonClicked += WinStreakWindowView_onCloseButtonClicked;
    uiWindowBehaviour.OnWindowActive_Evt += UiWindowBehaviour_OnWindowActive_Evt;
  }

  private void OnDisable()
  {
    winStreakWindowView.onPlayButtonClicked -= WinStreakWindowView_onPlayButtonClicked;
    winStreakWindowView.onCloseButtonClicked -= WinStreakWindowView_onCloseButtonClicked;
    uiWindowBehaviour.OnWindowActive_Evt -= UiWindowBehaviour_OnWindowActive_Evt;
  }

  private void UiWindowBehaviour_OnWindowActive_Evt()
  {
    // When no data is stored, the window keeps whatever rows it already had.
    if (bookKeepingUiData.currentWinStreakActionData.Value != null)
    {
      winStreakWindowView.SetTimer(bookKeepingUiData.currentWinStreakActionData.Value.expiryDate);
      winStreakWindowView.ClearWinStreakUI();

      // Cleared together with the view's children so the list tracks only the current rows.
      layoutElements.Clear();
      int count = bookKeepingUiData.currentWinStreakActionData.Value.winStreakData.Count;
      for (int i = 0; i < count; i++)
      {
        bool isWinStreakCompleted = playerStateData.playerWinStreakResetableCount.Value >= bookKeepingUiData.currentWinStreakActionData.Value.winStreakData[i].winStreakCount;
        // Tiers 2, 4, 6 with streak 4 make tiers 0 and 1 achieved and tier 1 current. Streak 9
        // marks all three achieved and only the last current. Streak 3 marks tier 0 achieved and
        // none current.
        bool isWinStreak = ((int)playerStateData.playerWinStreakResetableCount.Value) == bookKeepingUiData.currentWinStreakActionData.Value.winStreakData[index: i].winStreakCount || (isWinStreakCompleted && i == count-1);

        WinStreakLayoutElementViewController layoutElementViewController = winStreakWindowView.AddWinStreakLayoutElement(bookKeepingUiData.currentWinStreakActionData.Value.winStreakData[i], isWinStreakCompleted, isWinStreak);
        // Can add null when the view has no row prefab or container.
        layoutElements.Add(layoutElementViewController);
      }
    }
  }

  private void WinStreakWindowView_onPlayButtonClicked()
  {
    winStreakWindowView.openLoadout.OpenLoadoutWindow();
  }

  private void WinStreakWindowView_onCloseButtonClicked()
  {
    _uiEvent.TriggerChangeActiveState(UI.EnumButtonBehavior.PopState, UI.EnumState.None);
  }

}
