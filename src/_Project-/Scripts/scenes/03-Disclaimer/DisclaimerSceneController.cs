/*
 * Runs the disclaimer scene as a state machine that ends by loading the "02-Splash" scene once the
 * storage permission question is settled. Assigning the state property records prevState and at
 * once runs that state's handler, so transitions nest inside one another rather than waiting a
 * frame. Each window state shows one window and subscribes a self-removing handler to its buttons.
 * The permission request has no callbacks, so its outcome is read in OnApplicationPause when the
 * app resumes. Start picks the entry state from whether a language is saved, and Escape maps to a
 * back action for each state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using UnityEngine.SceneManagement;

public class DisclaimerSceneController : MonoBehaviour {

    // ENUM AND STATES

    public enum State {
        INIT,
        SHOW_DISCLAIMER,
        SHOW_PERMISSION_REQUEST,
        SHOW_GOTO_SETTINGS,
        SHOW_WARNING,
        SHOW_QUIT_PROMPT,
        GOTO_TARGET_SCENE,
        CHANGE_LANGUAGE,
    }

    const string _saveKey = "android.isFirstPermissionRequest";

    [Inject]
    private PlayerStateDataMutator playerStateDataMutator;

    [Inject]
    private LocalizationSystem localizationSystem;

    /// <summary>
    /// A missing key reads as true, a stored 1 as true and any other stored value as false, so once
    /// the setter writes false the flag stays off on later launches.
    /// </summary>
    bool IsFirstPermissionRequest {
        get {
            if(!PlayerPrefs.HasKey(_saveKey)) {
                return true;
            }
            int value = PlayerPrefs.GetInt(_saveKey);
            return value == 1 ? true : false;
        }
        set {
            int savedValue = value == true ? 1 : 0;
            PlayerPrefs.SetInt(_saveKey, savedValue);
        }
    }

    State _state;
    private State state {
        get {
            return _state;
        }
        // Every assignment, even of the same value, runs the matching state handler before the
        // setter returns, so code after an assignment runs after the new state's entry work.
        set { 
            prevState = _state;
            _state = value;
            if(Debug.isDebugBuild) {
                Debug.Log(_state);
            }
            StateMachineHandler();
        }
    }

    State prevState;
    System.Action backButtonAction;

    [Header("Dependencies")]
    public UIDisclaimerWindow disclaimerWindow;
    public UIWarningWindow warningWindow;
    public UISuggestionWindow suggestionWindow;
    public SplashQuitConfirmationViewController quitConfirmationViewController;
    public UIChangeLanguageWindow changeLanguageWindow;
    public GameObject widgetSpinner;

    // MONO METHODS

    // Use this for initialization
    void Start() {
        // With no saved language, a supported system language is applied and the flow starts at
        // INIT; otherwise a fallback language is applied and the chooser is shown first, and its
        // OK or close leads back to INIT.
        if(!playerStateDataMutator.IsLanguageSaved()) {
            if(localizationSystem.SystemLanguageExists()) {
                localizationSystem.SetAutoSystemLanguage();
                state = State.INIT;
            } else {
                localizationSystem.SetLanguage(playerStateDataMutator.GetSafeCurrentLanguage());
                state = State.CHANGE_LANGUAGE;
            }
        }
        else {
            state = State.INIT;
        }
    }

    // Update is called once per frame
    void Update() {
        // Unity reports the Android back button as Escape.
        if(Input.GetKeyUp(KeyCode.Escape)) {
            HandleBackButton();
        }
    }

    /// <summary>
    /// Only resuming matters: after the permission dialog or the settings screen, the permission is
    /// checked again, leading to the target scene when granted and to the warning otherwise.
    /// </summary>
    void OnApplicationPause(bool isPause) {
        if(isPause) { return; }

        if(state != State.SHOW_PERMISSION_REQUEST && state != State.SHOW_GOTO_SETTINGS) { return; }
        if(UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
            state = State.GOTO_TARGET_SCENE;
        }
        else {
            state = State.SHOW_WARNING;
        }
    }

    // STATES

    void StateMachineHandler() {
        switch(state) {
            case State.INIT:
                InitState();
                break;
            case State.SHOW_DISCLAIMER:
                ShowDisclaimerState();
                break;
            case State.SHOW_PERMISSION_REQUEST:
                ShowPermissionRequestState();
                break;
            case State.SHOW_GOTO_SETTINGS:
                ShowGotoSettings();
                break;
            case State.SHOW_WARNING:
                ShowWarningState();
                break;
            case State.GOTO_TARGET_SCENE:
                GotoTargetSceneState();
                break;
            case State.CHANGE_LANGUAGE:
                ShowChooseLanguageState();
                break;
        }
    }

    void InitState() {
        DisableAllUIs();

        widgetSpinner.SetActive(true);
        // Below API level 23 Android grants permissions at install, so no prompt is needed.
        if(AndroidPermissionChecker.GetAPILevel() < 23) {
            state = State.GOTO_TARGET_SCENE;
            return;
        }
        else if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE) && !Application.isEditor) {
            state = State.GOTO_TARGET_SCENE;
            return;
        }
        else {
            // On the first request the disclaimer is shown, then the flag is saved and the player
            // marked as no longer first-time; these writes run after ShowDisclaimerState has
            // already returned.
            if(IsFirstPermissionRequest) {
                state = State.SHOW_DISCLAIMER;
                IsFirstPermissionRequest = false;
                playerStateDataMutator.SetIsFirstTime(false);
                return;
            }
            else {
                // On later requests the disclaimer is shown again only when the rationale check
                // passes; otherwise the user gets the settings suggestion instead of another
                // prompt.
                if(AndroidPermissionChecker.ShouldShowPermissionRationale("android.permission.WRITE_EXTERNAL_STORAGE")) {
                    state = State.SHOW_DISCLAIMER;
                    return;
                }
                else {
                    state = State.SHOW_GOTO_SETTINGS;
                    return;
                }
            }
        }
    }

    void ShowDisclaimerState() {
        DisableAllUIs();

        widgetSpinner.SetActive(false);
        // Declared as null first so the lambda can refer to itself and unsubscribe from both
        // events; the first click wins, and entering this state again does not stack handlers.
        System.Action exitStateAction = null;
        exitStateAction = () => {
            disclaimerWindow.onOKClickedEvent -= exitStateAction;
            disclaimerWindow.onCloseClickedEvent -= exitStateAction;
            state = State.SHOW_PERMISSION_REQUEST;
        };

        disclaimerWindow.gameObject.SetActive(true);
        disclaimerWindow.onOKClickedEvent += exitStateAction;
        disclaimerWindow.onCloseClickedEvent += exitStateAction; 
    }

    void ShowChooseLanguageState() {
        DisableAllUIs();
        System.Action exitStateAction = null;
        exitStateAction = () => {
            changeLanguageWindow.onOKClickedEvent -= exitStateAction;
            changeLanguageWindow.onCloseClickedEvent -= exitStateAction;
            state = State.INIT;
        };

        changeLanguageWindow.gameObject.SetActive(true);
        changeLanguageWindow.onOKClickedEvent += exitStateAction;
        changeLanguageWindow.onCloseClickedEvent += exitStateAction;
    }

    void ShowPermissionRequestState() {
        if(Application.isEditor) {
            state = State.GOTO_TARGET_SCENE;
            return;
        }
        // No callbacks are passed, so the result is read in OnApplicationPause when the app
        // resumes; in the editor the request is skipped and the scene loads directly.
        UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE, null, null, null);
    }

    void ShowGotoSettings() {
        DisableAllUIs();

        System.Action exitStateAction = null;
        System.Action gotoSettingsAction = null;

        exitStateAction = () => {
            suggestionWindow.onCloseClickedEvent -= exitStateAction;
            suggestionWindow.onGotoSettingsClickedEvent -= gotoSettingsAction;
            state = State.GOTO_TARGET_SCENE;
        };

        // Opening settings leaves the state at SHOW_GOTO_SETTINGS, so the resume check in
        // OnApplicationPause decides where to go next.
        gotoSettingsAction = () => {
            suggestionWindow.onCloseClickedEvent -= exitStateAction;
            suggestionWindow.onGotoSettingsClickedEvent -= gotoSettingsAction;
            AndroidPermissionChecker.GoToSettings("com.fentaza.garden");        
        };

        suggestionWindow.gameObject.SetActive(true);
        suggestionWindow.onCloseClickedEvent += exitStateAction;
        suggestionWindow.onGotoSettingsClickedEvent += gotoSettingsAction;
    }

    void ShowWarningState() {
        DisableAllUIs();

        System.Action exitStateAction = null;
        exitStateAction = () => {
            warningWindow.onCloseClickedEvent -= exitStateAction;
            warningWindow.onOKClickedEvent -= exitStateAction;
            state = State.GOTO_TARGET_SCENE;
        };

        warningWindow.gameObject.SetActive(true);
        warningWindow.onCloseClickedEvent += exitStateAction;
        warningWindow.onOKClickedEvent += exitStateAction;
    }

    void GotoTargetSceneState() {
        StartCoroutine(GotoTargetSceneSeq());
    }
    
    IEnumerator GotoTargetSceneSeq() {
        DisableAllUIs();

        widgetSpinner.SetActive(true);
        // Waits for the current frame to finish rendering so the spinner is drawn before loading
        // starts; the loop then yields each frame until the load is done.
        yield return new WaitForEndOfFrame();
        AsyncOperation loadAsync = SceneManager.LoadSceneAsync("02-Splash");
        while(!loadAsync.isDone) {
            yield return null;
        }
    }

    /// <summary>
    /// Hides the disclaimer, warning and suggestion windows and the quit prompt; the spinner is
    /// left to each caller.
    /// </summary>
    void DisableAllUIs() {
        disclaimerWindow.gameObject.SetActive(false);
        warningWindow.gameObject.SetActive(false);
        suggestionWindow.gameObject.SetActive(false);
        quitConfirmationViewController.HideWindow();
    }

    void HandleBackButton() {
        // INIT, SHOW_PERMISSION_REQUEST and GOTO_TARGET_SCENE clear the action, so back does
        // nothing in those states.
        switch(state) {
            case State.INIT:
            case State.SHOW_PERMISSION_REQUEST:
            case State.GOTO_TARGET_SCENE:
                backButtonAction = null;
                break;
            case State.SHOW_DISCLAIMER:
                // Back on the disclaimer moves on to the permission request, as its OK and close
                // buttons do.
                backButtonAction = () => {
                    state = State.SHOW_PERMISSION_REQUEST;
                };
                break;
            case State.SHOW_WARNING:
                backButtonAction = () => {
                    state = State.GOTO_TARGET_SCENE;
                };
                break;
            case State.SHOW_QUIT_PROMPT:
                // Restores the state held before the prompt, which runs that state's handler
                // again, then hides the quit window.
                backButtonAction = () => {
                    state = prevState;
                    quitConfirmationViewController.HideWindow();
                };
                break;
            case State.SHOW_GOTO_SETTINGS:
                backButtonAction = () => {
                    state = State.GOTO_TARGET_SCENE;
                };
                break;
        }

        backButtonAction.SafeInvokeCallback();
    }
}
