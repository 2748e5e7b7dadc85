/*
 * Relays the disclaimer window's OK and close clicks to onOKClickedEvent and onCloseClickedEvent.
 * Button listeners exist only while the window is enabled, so a hidden window ignores clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDisclaimerWindow : MonoBehaviour {

    private System.Action okButtonAction;
    private System.Action closeButtonAction;

    [Header ("Component Dependencies")]
    public Button okButton;
    public Button closeButton;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1030:UseEventsWhereAppropriate")]
    public event System.Action onOKClickedEvent;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1030:UseEventsWhereAppropriate")]
    public event System.Action onCloseClickedEvent;

    void OnEnable() {
        okButton.onClick.AddListener(HandleOKButtonClicked);
        closeButton.onClick.AddListener(HandleCloseButtonClicked);
    }

    void OnDisable() {
        okButton.onClick.RemoveListener(HandleOKButtonClicked);
        closeButton.onClick.RemoveListener(HandleCloseButtonClicked);
    }

    void Start() {
        // Each relay reads its event when invoked, so handlers subscribed after Start, as the
        // scene controller adds each time it shows the window, are still called.
        okButtonAction = () => {
            onOKClickedEvent.SafeInvokeCallback();
        };
        
        closeButtonAction = () => {
            onCloseClickedEvent.SafeInvokeCallback();
        };
    }

    void HandleOKButtonClicked() {
        okButtonAction.SafeInvokeCallback();
    }

    void HandleCloseButtonClicked() {
        closeButtonAction.SafeInvokeCallback();
    }    
}
