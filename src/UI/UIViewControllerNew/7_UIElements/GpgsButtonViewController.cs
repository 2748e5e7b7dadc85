/*
 * Drives one sign-in/sign-out button whose click action follows the app store sign-in state.
 * UpdateGpgsButton reads IsSignedIn and calls SetToLoggedIn or SetToLoggedOut. Each of those sets
 * the toggle visual and stores the next click action. The state is checked again on Settings state
 * signals and after a sign-in attempt returns.
 */
using Fentaza.Dreamscapes;
// using Fentaza.Dreamscapes.GameServices;
using Fentaza.Dreamscapes.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GpgsButtonViewController : PrefabBasedMono
{
    [Header("Dependencies")]
    public Button button;
    public ActivateObjectOnToggle gpgsToggle;

    [Inject] private AppStoreServices appStoreServices;

    [Inject] private ChangeStateSignal changeStateSignal;
    [Inject] private PlayerStateDataMutator playerStateDataMutator;
    [Inject] private PlayerStateData playerStateData;

    /// <summary>
    /// This holds SignOutGPGS after SetToLoggedIn and SignInGPGS after SetToLoggedOut. It stays
    /// null until one of them runs.
    /// </summary>
    private System.Action onClickDelegate;

    public override void Reset()
    {
    }

    void OnEnable()
    {
        changeStateSignal.Listen(HandleChangeStateSignal);
        button.onClick.AddListener(HandleButtonClicked);
    }

    void OnDisable()
    {
        changeStateSignal.Unlisten(HandleChangeStateSignal);
        button.onClick.RemoveListener(HandleButtonClicked);
    }

    private void HandleChangeStateSignal(EnumButtonBehavior enumButton, EnumState enumState)
    {
        // Signals that target any other state are ignored.
        if (enumState != EnumState.Settings)
        {
            return;
        }

        UpdateGpgsButton();
    }

    private void HandleButtonClicked()
    {
        onClickDelegate();
    }

    private void UpdateGpgsButton()
    {
        if (appStoreServices.IsSignedIn)
        {
            SetToLoggedIn();
        }
        else
        {
            SetToLoggedOut();
        }
    }

    private void UpdateSignOutGoogleServiceValue(bool value)
    {
        playerStateDataMutator.SetSignOutGoogleServiceValue(value);
    }

    public void SetToLoggedIn()
    {
        if (gpgsToggle != null)
        {
            gpgsToggle.SetToggle(true);
        }

        onClickDelegate = SignOutGPGS;
    }

    public void SetToLoggedOut()
    {
        if (gpgsToggle != null)
        {
            gpgsToggle.SetToggle(false);
        }

        onClickDelegate = SignInGPGS;
    }

    private void SignInGPGS()
    {
        // The success flag is ignored. Instead IsSignedIn is read again, so a failed attempt
        // leaves the button logged out.
        appStoreServices.SignIn().Subscribe(isSuccess => { UpdateGpgsButton(); });
    }

    private void SignOutGPGS()
    {
        appStoreServices.SignOut();

        // The button switches directly, without checking IsSignedIn again.
        playerStateDataMutator.SetSignOutGoogleServiceValue(true);
        SetToLoggedOut();
    }
}
