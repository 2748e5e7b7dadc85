/*
 * Relays clicks on the go-to-settings and close buttons to onGotoSettingsClickedEvent and
 * onCloseClickedEvent, with button listeners attached only while the window is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISuggestionWindow : MonoBehaviour {

    private System.Action gotoSettingsAction;
    private System.Action closeButtonAction;

    [Header("Component Dependencies")]
    public Button gotoSettingsButton;
    public Button closeButton;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1030:UseEventsWhereAppropriate")]
    public event System.Action onGotoSettingsClickedEvent;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1030:UseEventsWhereAppropriate")]
    public event System.Action onCloseClickedEvent;

    /// <summary>
    /// Paired with OnDisable, so enabling the window again never adds a second listener to either
    /// button.
    /// </summary>
    void OnEnable() {
        gotoSettingsButton.onClick.AddListener(HandleGotoSettingsButtonClicked);
        closeButton.onClick.AddListener(HandleCloseButtonClicked);
    }

    void OnDisable() {
        gotoSettingsButton.onClick.RemoveListener(HandleGotoSettingsButtonClicked);
        closeButton.onClick.RemoveListener(HandleCloseButtonClicked);
    }

    void Start() {
        // Built in Start and called by the click handlers; each reads its event at click time, so
        // subscribers added later are still reached.
        gotoSettingsAction = () => {
            onGotoSettingsClickedEvent.SafeInvokeCallback();
        };
        
        closeButtonAction = () => {
            onCloseClickedEvent.SafeInvokeCallback();
        };
    }

    void HandleGotoSettingsButtonClicked() {
        gotoSettingsAction.SafeInvokeCallback();
    }

    void HandleCloseButtonClicked() {
        closeButtonAction.SafeInvokeCallback();
    }
}
