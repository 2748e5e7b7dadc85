/*
 * On a widget button click, acts only for a win-streak reward widget. It stores the loaded
 * win-streak data in the shared UI bookkeeping value and then navigates to the win-streak info
 * state.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using UI = Fentaza.Dreamscapes.UI;

public class WidgetWinStreakLayoutElementViewController : WidgetLayoutElementViewController
{
  [Inject]
  protected BookKeepingUiData bookKeepingUiData;

  protected override void WidgetLayoutElementView_OnWidgetButtonClicked()
  {
    if (widgetViewModelData != null && widgetViewModelData.widgetType == WidgetType.WIN_STREAK_REWARD)
    {
      bookKeepingUiData.currentWinStreakActionData.Value = bookKeepingLoadData.bloomTheFlowerWinStreakData;
      // The value is set before navigating, so anything the new state reads from it is already in
      // place.
      _uiEvent.TriggerChangeActiveState(UI.EnumButtonBehavior.GoToState, UI.EnumState.WinStreak_Info);
    }
  }
}
