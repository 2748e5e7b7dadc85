/*
 * Runs an update-required window. When the window becomes active, the cancel button is shown only
 * if the player's app-version update is not mandatory. OK opens the store link and cancel pops the
 * UI state. On close, a one-shot callback passed to OpenWindow runs, and the splash state then
 * moves to MAIN if player data loaded properly.
 */
using System;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(UpdateRequiredView))]
public class UpdateRequiredViewController : MonoBehaviour
{
    [Inject]
    private BookKeepingPlayerData bookKeepingPlayerData;
    [Inject]
    private BookKeepingLoadData bookKeepingLoadData;
    [Inject]
    private BookKeepingSplashData bookKeepingSplashData;
    [Inject]
    private UIEvent uiEvent;

    private UIWindowBehaviour uiWindowBehaviour;
    private UpdateRequiredView _updateRequiredView;

    private Action onCloseAction;

    private void Awake()
    {
        // Both components are cached here because Unity calls Awake before OnEnable, and OnEnable
        // subscribes to their events.
        _updateRequiredView = GetComponent<UpdateRequiredView>();
        uiWindowBehaviour = GetComponent<UIWindowBehaviour>();
    }

    private void OnEnable()
    {
        uiWindowBehaviour.OnWindowActive_Evt   += OnOpen;
        uiWindowBehaviour.OnWindowInactive_Evt += OnClose;
        _updateRequiredView.OnOkButtonClicked +=UpdateRequiredView_OnOkButtonClicked;
        _updateRequiredView.OnCancelButtonClicked +=UpdateRequiredView_OnCancelButtonClicked;
    }

    private void OnDisable()
    {
        uiWindowBehaviour.OnWindowActive_Evt   -= OnOpen;
        uiWindowBehaviour.OnWindowInactive_Evt -= OnClose;
        _updateRequiredView.OnOkButtonClicked -=UpdateRequiredView_OnOkButtonClicked;
        _updateRequiredView.OnCancelButtonClicked -=UpdateRequiredView_OnCancelButtonClicked;
    }

    private void UpdateRequiredView_OnOkButtonClicked()
    {
        OpenStoreUtility.OpenStoreLink();
        QuitApps();
    }
    
    private void UpdateRequiredView_OnCancelButtonClicked()
    {
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }


    private void OnOpen()
    {
        // A mandatory update hides cancel. For example, a Value of true gives
        // SetCancelButton(false).
        _updateRequiredView.SetCancelButton(!bookKeepingPlayerData.isAppVersionMandatoryUpdate.Value);
    }

    private void OnClose()
    {
        // The callback is taken and cleared before it is invoked, so it runs once per OpenWindow
        // call.
        Action closeAction = onCloseAction;
        onCloseAction = null;
        closeAction?.Invoke();

        if (!bookKeepingLoadData.playerDataLoadedProperly)
        {
            return;
        }

        bookKeepingSplashData.splashState.Value = SplashState.MAIN;
    }

    private void QuitApps()
    {
    }

    public void OpenWindow(Action onClose)
    {
        onCloseAction = onClose;
        // Setting the cancel button's visibility before Show means the first frame already
        // displays the right buttons.
        OnOpen();

        _updateRequiredView.Show();
    }
}
