// The daily deal widget on the home screen: its button opens the daily deal window.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class WidgetDailyDealLayoutElementViewController : MonoBehaviour
{
    public Button buttonWidgetDailyDeal;

    [Inject] private UIEvent _uiEvent;

    /// <summary>
    /// Adding the listener in OnEnable and removing it in OnDisable keeps exactly one listener on
    /// the button, however often the widget is shown and hidden.
    /// </summary>
    void OnEnable()
    {
        if (buttonWidgetDailyDeal != null)
            buttonWidgetDailyDeal.onClick.AddListener(HandleOnWidgetDailyDealButtonClicked);
    }

    void OnDisable()
    {
        if (buttonWidgetDailyDeal != null)
            buttonWidgetDailyDeal.onClick.RemoveListener(HandleOnWidgetDailyDealButtonClicked);
    }

    private void HandleOnWidgetDailyDealButtonClicked()
    {
        // Only asks the UI event hub for the DailyDeal state; nothing else happens on click.
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.DailyDeal);
    }
}
