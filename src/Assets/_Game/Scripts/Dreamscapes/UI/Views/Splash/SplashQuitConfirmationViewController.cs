/*
 * Runs a quit confirmation window: OK quits the application, while Close and Cancel both hide the
 * window. When a UIEvent was injected, hiding triggers a pop of the active UI state. Without one,
 * it just disables the canvas.
 */
using System;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes.UI;
using UI = Fentaza.Dreamscapes.UI;

public class SplashQuitConfirmationViewController : MonoBehaviour {

    /// <summary>
    /// Stays null when no binding exists, and HideWindow checks for that case.
    /// </summary>
    [InjectOptional] private UIEvent uiEvent;

    public Canvas canvas;

    public UnityEngine.UI.Button buttonClose;
    public UnityEngine.UI.Button buttonOk;
    public UnityEngine.UI.Button buttonCancel;

    /// <summary>
    /// Each listener added here is removed in OnDisable, so enabling the window more than once
    /// doesn't stack handlers.
    /// </summary>
    void OnEnable() {
        buttonClose.onClick.AddListener(HandleCloseClicked);
        buttonOk.onClick.AddListener(HandleOkClicked);
        buttonCancel.onClick.AddListener(HandleCancelClicked);
    }

    void OnDisable() {
        buttonOk.onClick.RemoveListener(HandleOkClicked);
        buttonClose.onClick.RemoveListener(HandleCloseClicked);
        buttonCancel.onClick.RemoveListener(HandleCancelClicked);
    }

    /// <summary>
    /// Only enables the canvas.
    /// </summary>
    public void ShowWindow(Action onOkClicked) {
        canvas.enabled = true;
    }

    public void HideWindow() {
        if(uiEvent != null) {
            uiEvent.TriggerChangeActiveState(UI.EnumButtonBehavior.PopState);
        } else {
            canvas.enabled = false;
        }
    }

    void HandleCloseClicked() {
        HideWindow();
    }

    void HandleOkClicked() {
        // Unity ignores Application.Quit inside the Editor.
        Application.Quit();
    }

    void HandleCancelClicked() {
        HideWindow();
    }
}
