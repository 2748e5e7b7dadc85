/*
 * Drives the splash main menu by mirroring splash bookkeeping data into the UI: loading text, info
 * text, loading-bar value and splash state. It shows the Facebook login button only while the
 * player is not logged in. When Play is pressed, it hands off to the next scene or to the intro
 * cutscene. Listeners and subscriptions added in OnEnable are removed in OnDisable, so the view
 * can be toggled repeatedly. Entering the MAIN state plays the enter animation, and Play becomes
 * interactable only after that animation completes; pressing Play plays the exit animation and
 * waits for it before navigating.
 */
using System;
using Zenject;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using System.Collections;
using Fentaza.Facebook;
using Fentaza.Auth;
using Fentaza.CloudSave;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using UI = Fentaza.Dreamscapes.UI;

public class SplashMainMenuViewController : PrefabBasedMono {

    [Inject] private ZenjectSceneLoader _sceneLoader;
    [Inject] private UIEvent uiEvent;
    [Inject] private AppEnvironmentData appEnvironmentData;
    [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject] private BookKeepingSplashData bookKeepingSplashData;
    [Inject] private SplashPlayButtonClickedSignal splashPlayButtonClickedSignal;
    [Inject] private InitialLoadingFinishSignal initialLoadingFinishSignal;
    [Inject] private ICloudSaveService _cloudSaveService;

    /// <summary>
    /// Holds the bookkeeping subscriptions. Clear in OnDisable disposes them but keeps the
    /// composite usable for the next OnEnable.
    /// </summary>
    private CompositeDisposable disposables;

    [Header("Loading")]
    public UnityEngine.UI.Slider loadingBar;
    public UnityEngine.UI.Text textLoading;

    [Space(20)]
    [Header("Main Menu")]
    public UnityEngine.UI.Text textInfo;
    public UnityEngine.UI.Text textClientVersionNumber;
    public UnityEngine.UI.Text textConfigVersionNumber;
    public UnityEngine.UI.Text textAppENV;
    public UnityEngine.UI.Button playButton;
    public UnityEngine.UI.Button facebookButton;
    public UnityEngine.Transform transformBackground;
    public UnityEngine.Animator animatorMainMenu;

    /// <summary>
    /// These names are passed both to Animator.Play and to the completion check in
    /// WaitAnimationCompleted.
    /// </summary>
    private const string animationEnterName = "MainMenu-Enter";
    private const string animationExitName = "MainMenu-Exit";

    public delegate void OnLoginButtonClickedHandler();
    public event Action OnPlayButtonClicked;
    /// <summary>
    /// Static, so its handlers are shared by every instance and outlive any single view; here only
    /// the Facebook button raises it.
    /// </summary>
    public static event OnLoginButtonClickedHandler OnLoginButtonClicked;

    /// <summary>
    /// Wires the serialized references by looking up child objects through their ID paths. Play
    /// starts non-interactable so it can't be pressed before the menu has entered.
    /// </summary>
    public override void Reset() {
        loadingBar = this.transform.GetComponentByObjectID<Slider>("MainMenu/Slider/Loading");
        textLoading = this.transform.GetComponentByObjectID<Text>("MainMenu/Text/Loading");
        textInfo = this.transform.GetComponentByObjectID<Text>("MainMenu/Text/Info");
        textClientVersionNumber = this.transform.GetComponentByObjectID<Text>("MainMenu/Text/ClientVersion");
        textConfigVersionNumber = this.transform.GetComponentByObjectID<Text>("MainMenu/Text/ConfigVersion");
        textAppENV = this.transform.GetComponentByObjectID<Text>("MainMenu/Text/AppENVText");
        playButton = this.transform.GetComponentByObjectID<Button>("MainMenu/Button/Play");
        if(playButton != null) {
            playButton.interactable = false;
        }

        facebookButton = this.transform.GetComponentByObjectID<Button>("MainMenu/Button/Facebook");

        animatorMainMenu = this.transform.GetComponentByObjectID<Animator>("MainMenu/Animator/Window");
        transformBackground = this.transform.GetComponentByObjectID<Transform>("MainMenu/Transform/Background");
    }

    void Awake() {
        disposables = new CompositeDisposable();
    }

    void OnEnable() {

        playButton.onClick.AddListener(HandleOnPlayButtonClicked);
        initialLoadingFinishSignal.Listen(HandleInitialLoadingFinish);

        FacebookService.OnLoggedInE += FacebookService_OnLoggedInE;

        facebookButton.onClick.AddListener(HandleLoginButtonClicked);

        // Each AddTo ties its subscription to disposables, so OnDisable ends all four together.
        bookKeepingSplashData.splashLoadingText.SubscribeToText(textLoading).AddTo(disposables);
        bookKeepingSplashData.splashInfoText.SubscribeToText(textInfo).AddTo(disposables);
        bookKeepingSplashData.splashLoadingValue.Subscribe(SetLoadingBarValue).AddTo(disposables);
        bookKeepingSplashData.splashState.Subscribe(HandleSplashStateChanged).AddTo(disposables);

    }
    /// <summary>
    /// Hides the version and environment labels until initial loading finishes; PrintVersion then
    /// reveals only the client version label.
    /// </summary>
    void Start() {
        SetTextInfoText(string.Empty);
        SetTextConfigVersionNumberEnabled(false);
        SetTextAppENVEnabled(false);
        SetTextClientVersionNumberEnabled(false);

        if(playButton != null) {
            playButton.interactable = false;
        }

        SetActiveLoginButton(!TTAuth.Instance.IsFacebookLoggedIn);

    }

    /// <summary>
    /// The button stays visible when either the user id or the access token is missing, so it hides
    /// only when the login produced both.
    /// </summary>
    void FacebookService_OnLoggedInE(string userId, string accessToken) {
        SetActiveLoginButton(userId == null || accessToken == null);
    }

    void HandleLoginButtonClicked() {
        if(OnLoginButtonClicked != null) {
            OnLoginButtonClicked();
        }
    }

    void OnDisable() {

        playButton.onClick.RemoveListener(HandleOnPlayButtonClicked);
        initialLoadingFinishSignal.Unlisten(HandleInitialLoadingFinish);

        FacebookService.OnLoggedInE -= FacebookService_OnLoggedInE;

        facebookButton.onClick.RemoveListener(HandleLoginButtonClicked);

        disposables.Clear();
    }

    void HandleInitialLoadingFinish() {
        PrintVersion();
    }

    /// <summary>
    /// Every state change refreshes the login button, but only MAIN plays the enter animation.
    /// Other states leave the window and the Play button unchanged.
    /// </summary>
    void HandleSplashStateChanged(SplashState state) {
        SetActiveLoginButton(!TTAuth.Instance.IsFacebookLoggedIn);
        if(state == SplashState.MAIN) {
            PlayWindowAnimation(true);
            StartCoroutine(WaitAnimationCompleted(animationEnterName, () => {
                playButton.interactable = true;
                // The cloud-save conflict check runs only for Facebook-logged-in players and only
                // after the menu is fully shown; the resolver's completion callback closes the
                // modal.
                if(TTAuth.Instance.IsFacebookLoggedIn) {
                    _cloudSaveService.CheckDataConflict((error) => {
                        CloudSaveDataHelper.ResolveDataConflict(error, _cloudSaveService, uiEvent, () => {
                            uiEvent.CloseModal();
                        });
                    });
                }
            }));
        }
    }

    void HandleOnPlayButtonClicked() {
        // Moving the background to last sibling draws it above its UI siblings while the exit
        // animation plays.
        transformBackground.SetAsLastSibling();
        animatorMainMenu.Play(animationExitName);
        playButton.gameObject.SetActive(false);
        facebookButton.gameObject.SetActive(false);
        StartCoroutine(WaitAnimationCompleted(animationExitName, () => {
            // Any level other than 1 goes through the loading screen to the 04-Environment scene;
            // level 1 goes to the intro cutscene state instead.
            if(playerLevelProgressSystem.GetLevelValue() != 1) {
                SceneLoaderWrapper.LoadLoadingScreenToScene("04-Environment", _sceneLoader);
            } else {
                uiEvent.TriggerChangeActiveState(UI.EnumButtonBehavior.GoToState, UI.EnumState.Splash_IntroCutscene);
            }
        }));
        // Fires immediately rather than after the exit animation, so listeners react while the
        // menu is still animating out.
        splashPlayButtonClickedSignal.Fire();
    }

    public void SetActiveLoginButton(bool active) {
        facebookButton.gameObject.SetActive(active);
    }

    void PrintVersion() {
        SetTextClientVersionNumberEnabled(true);

        // Defaults to P. SANDBOX gives T, STAGING gives S, and any other environment keeps P.
        string environmentLabel = "P";

        switch(this.appEnvironmentData.ENV) {

            case AppENV.SANDBOX: {
                    environmentLabel = "T";
                    break;
                }
            case AppENV.STAGING: {
                    environmentLabel = "S";
                    break;
                }
        }

        // For example, config version 12 and application version 1.4.0 on STAGING display as
        // 12-1.4.0-S.
        SetTextClientVersionNumber(string.Format("{0}-{1}-{2}", appEnvironmentData.configVersion, UnityEngine.Application.version, environmentLabel));
    }

    public void SetActive(bool active) {
        this.gameObject.SetActive(active);
    }

    public float GetLoadingBarValue() {
        return loadingBar.value;
    }

    public void SetLoadingBarValue(float value) {
        loadingBar.value = value;
    }

    public void SetLoadingText(string value) {
        textLoading.text = value;
    }

    public void SetTextInfoText(string value) {
        textInfo.text = value;
    }

    public void SetTextClientVersionNumber(string value) {
        textClientVersionNumber.text = value;
    }

    public void SetTextClientVersionNumberEnabled(bool enabled) {
        textClientVersionNumber.gameObject.SetActive(enabled);
    }

    public void SetTextConfigVersionNumber(string value) {
        textConfigVersionNumber.text = value;
    }

    public void SetTextConfigVersionNumberEnabled(bool enabled) {
        textConfigVersionNumber.gameObject.SetActive(enabled);
    }

    public void SetTextAppENV(string value) {
        textAppENV.text = value;
    }

    public void SetTextAppENVEnabled(bool enabled) {
        textAppENV.gameObject.SetActive(enabled);
    }

    public void SetPlayButtonInteractable(bool enabled) {
        playButton.interactable = enabled;
    }

    public void PlayWindowAnimation(bool enter) {
        if(enter) {
            animatorMainMenu.Play(animationEnterName);
        } else {
            animatorMainMenu.Play(animationExitName);
        }
    }

    /// <summary>
    /// Polls the animator once per frame until the named state reports completion, then runs the
    /// callback; with no animator the callback runs at once. There is no timeout, so polling
    /// continues until the state completes or the coroutine is stopped.
    /// </summary>
    IEnumerator WaitAnimationCompleted(string animationName, Action callback) {

        if(animatorMainMenu == null) {
            callback.SafeInvokeCallback();
            yield break;
        }

        while(true) {
            bool check = animatorMainMenu.CheckAnimatorStateIsCompleted(animationName);
            if(check) {
                callback.SafeInvokeCallback();
                yield break;
            }

            yield return null;
        }
    }

}
