/*
 * Runs the splash scene directly through its view controllers: it loads dialogue, quest and
 * initial data while driving the loading bar, then shows either the update-required window or the
 * main menu. Start builds the same load chain as the bookkeeping-based controller. When the chain
 * ends, it prints the version label and runs the version check. GoToMain installs the Play handler
 * and moves the private State to MAIN. From there, Play either loads the environment scene or
 * starts the intro cutscene, and Escape is routed by State to quit confirmation or to finishing
 * the intro.
 */
using Dreamscapes.Dialogue;
using Dreamscapes.Quest;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;

namespace Fentaza.Dreamscapes.UI
{
	public class SplashController : MonoBehaviour, IResetAble
	{
		/// <summary>
		/// Selects what Escape does in HandleBackButton: INIT until SetMainView runs,
		/// INTRO_CUTSCENE after Play at level 1, QUIT_PROMPT while the quit dialog is open.
		/// </summary>
		private enum State
		{
			INIT,
			MAIN,
			INTRO_CUTSCENE,
			QUIT_PROMPT
		}

		#region DEPENDENCIES
		[Header("Splash")]
		public SplashMainMenuViewController splashWindow;

		[Space(20)]
		[Header("Quit Confirmation")]
		public SplashQuitConfirmationViewController quitConfirmationViewController;

		[Space(20)]
		[Header("Intro CutScene")]
		public ViewIntroCutscene viewIntroCutscene;
		const string animationEnterName = "MainMenu-Enter";
		const string animationExitName = "MainMenu-Exit";

		[Space(20)]
		[Header("Update Required")]
		public UpdateRequiredViewController updateRequiredViewController;

		[Header("Modal Error")]
		public SplashModalWindowViewController splashModalWindow;
		/// <summary>
		/// Covers the splash while a Facebook login is in progress; OnEnable hides it.
		/// </summary>
		public UIWindowBehaviour BlockerWindow;

		[Inject] private DialogueSystem dialogueSystem = null;
		[Inject] private QuestSystem questSystem = null;
		[Inject] private ZenjectSceneLoader _sceneLoader = null;
		[Inject] private PlayerLevelProgressSystem playerLevelProgressSystem = null;
		[Inject] private BookKeepingPlayerData bookKeepingPlayerData = null;
		[Inject] private BookKeepingLoadData bookKeepingLoadData = null;
		[Inject] private AppEnvironmentData appEnvironmentData = null;
		[Inject] private GlobalSignal.InitialLoadingStartSignal initialLoadingStartSignal = null;
		[Inject] private GlobalSignal.InitialLoadingFinishSignal initialLoadingFinishSignal = null;
		[Inject] private GlobalSignal.SplashPlayButtonClickedSignal splashPlayButtonClickedSignal = null;
		[Inject] private InitialLoadSystem initialLoadSystem = null;
		[Inject] private InitialLoadSignal.Progress_Signal Progress_Signal = null;
		[Inject] private InitialLoadSignal.Error_Signal Error_Signal = null;

		[Inject] private Fentaza.CloudSave.ICloudSaveService cloudsave;
		#endregion

		Subject<bool> loadResourceSubject;
        bool isConfigInitCompleted;
		const float INIT_LOAD_SYSTEM_OFFSET = 0.3f;

		/// <summary>
		/// Fills the serialized view references with the first loaded object of each type.
		/// BlockerWindow is not set here.
		/// </summary>
		public void Reset()
		{
			this.splashWindow = FindObjectOfType<SplashMainMenuViewController>();
			this.quitConfirmationViewController = FindObjectOfType<SplashQuitConfirmationViewController>();
			this.viewIntroCutscene = FindObjectOfType<ViewIntroCutscene>();
			this.updateRequiredViewController = FindObjectOfType<UpdateRequiredViewController>();
			this.quitConfirmationViewController = FindObjectOfType<SplashQuitConfirmationViewController>();
			this.splashModalWindow = FindObjectOfType<SplashModalWindowViewController>();
		}

		void OnEnable()
		{
			BlockerWindow.gameObject.SetActive(false);
			Progress_Signal.Listen(OnProgress);
			Error_Signal.Listen(OnError);
		}

		void OnDisable()
		{
			Progress_Signal.Unlisten(OnProgress);
			Error_Signal.Unlisten(OnError);
		}

		State state;
		void Start()
		{
			state = State.INIT;

			// The version texts stay hidden until PrintVersion fills them once loading ends.
			this.splashWindow.SetTextInfoText(string.Empty);
			this.splashWindow.SetTextConfigVersionNumberEnabled(false);
			this.splashWindow.SetTextAppENVEnabled(false);
			this.splashWindow.SetTextClientVersionNumberEnabled(false);
			this.splashWindow.SetActive(true);
			this.initialLoadingStartSignal.Fire();

			// Same staged chain as the bookkeeping controller: it is lazy until Subscribe, each
			// stage waits for the previous one to emit, and only the dummy load's value reaches
			// Subscribe.
			var flow =
				Init()
						.SelectMany(init => initialLoadSystem.StartLoadData(), (init, initLoad) => new {init, initLoad})
						.SelectMany(a => Observable.FromCoroutine(() => DoDummyLoad(delayDuration)),
							(a, dummy) => dummy);

			// The login button is offered only when Facebook is not already logged in; a
			// successful OnLoginClicked hides it again.
			this.splashWindow.SetActiveLoginButton(!Fentaza.Auth.TTAuth.Instance.IsFacebookLoggedIn);

			// Concat delays the main chain until the local player data load completes; if that
			// load errors, the main chain never runs.
			if (!bookKeepingLoadData.playerDataLoadedProperly)
			{
				flow =
					initialLoadSystem.LoadLocalPlayerData()
						.Concat(
							flow
						);
			}

			// Finally fires for completion and for error alike, so the version label and version
			// check always follow loading.
			flow
			.Finally(() => 
				{
					this.initialLoadingFinishSignal.Fire();
					PrintVersion();
					CheckVersion();
				}
			)
			.Subscribe(result => { },
				(error) => { Debug.LogError(error.Message); },
				() => { });
		}

		void Update()
		{
			// Unity also reports the Android back button as Escape, so both reach
			// HandleBackButton.
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				HandleBackButton();
			}
		}

		/// <summary>
		/// Init dialogue and quest
		/// </summary>
		private IObservable<string> Init()
		{
			var lang = (LocalizationLang) CodeBureau.StringEnum.Parse(typeof(LocalizationLang), I2.Loc.LocalizationManager.CurrentLanguage);

			return Observable.Create<string>(obs =>
			{
				this.splashWindow.SetLoadingText(LocalizationWrapper.GetTranslation("UI-new/loading/window/loading"));
				dialogueSystem.Init(lang, new GenericCallback((bool isSuccess, string error) =>
				{
					if (error != null) obs.OnError(new Exception("[DREAMSCAPES-DIALOGUE]: " + error));
					else if (isSuccess)
					{
						dialogueSystem.SetLanguage(lang);

						questSystem.Init(new GenericCallback((bool isSuccess2, string error2) =>
						{
							if (error2 != null) obs.OnError(new Exception("[DREAMSCAPES-QUEST]: " + error2));
							else
							{
								obs.OnNext("[DREAMSCAPES-DIALOGUE-QUEST]: Init completed");
								obs.OnCompleted();
							}
						}));
					}
				}));

				return Disposable.Empty;
			});
		}

		private void OnProgress(ProgressNotifier progress)
		{
			splashWindow.SetLoadingBarValue(progress.CurrentPercent);
			splashWindow.SetTextInfoText(progress.CurrentMessage);
		}

		private void OnError(InitialLoadError error)
		{
			if (error.shouldShowErrorWindow)
			{
				splashModalWindow.ShowMessage(error);
			}
		}

		private void OnComplete()
		{
			splashWindow.SetLoadingBarValue(INIT_LOAD_SYSTEM_OFFSET);
			Debug.Log(string.Format("Splash Init Completed"));
		}

		private void CheckVersion()
		{
			if (bookKeepingPlayerData.isAppVersionOutOfDate.Value)
			{
				GoToUpdateRequired();
			}
			else
			{
				GoToMain();
			}
		}

		private void GoToMain()
		{
			// The update-required window's callback also reaches this method, so the same
			// player-data check guards both routes into the main menu.
			if (!bookKeepingLoadData.playerDataLoadedProperly) return;
			viewIntroCutscene.Hide();
			SetMainView();
		}

		private void GoToUpdateRequired()
		{
			// GoToMain is passed to the window as its callback, so the main view follows only when
			// that window calls it.
			updateRequiredViewController.OpenWindow(GoToMain);
		}

		private void SetMainView()
		{
			// Play is wired only here, so pressing it does nothing before the main view has been
			// set.
			this.splashWindow.PlayWindowAnimation(true);
			splashWindow.OnPlayButtonClicked += OnPlayClicked;
			this.state = State.MAIN;
		}

		void OnLoginClicked()
		{
			BlockerWindow.gameObject.SetActive(true);
			BlockerWindow.OnWindowShown();

			Debug.Log("Login Start");
			// The blocker is hidden whatever the result; only a login without an error hides the
			// login button.
			Fentaza.Auth.TTAuth.Instance.LoginWithFacebook((result) =>
			{
				Debug.Log("Login Complete");
				BlockerWindow.OnWindowHidden();
				BlockerWindow.gameObject.SetActive(false);
				if (result.Error == null)
				{
					this.splashWindow.SetActiveLoginButton(false);
				}
			});
		}

		void OnPlayClicked()
		{
			// With no menu animator the callback runs inside StartCoroutine, before the signal
			// below fires; otherwise it runs only after the exit animation completes.
			StartCoroutine(WaitAnimationCompleted(animationExitName, () =>
			{
				// Any level other than 1 goes to the 04-Environment scene through the loading
				// screen. Level 1 shows the intro, and the INTRO_CUTSCENE state makes Escape
				// finish it.
				if (this.playerLevelProgressSystem.GetLevelValue() != 1)
				{
					SceneLoaderWrapper.LoadLoadingScreenToScene("04-Environment", _sceneLoader);
				}
				else
				{
					state = State.INTRO_CUTSCENE;
					viewIntroCutscene.Show();
					this.splashWindow.SetActive(false);
				}
			}));

			this.splashPlayButtonClickedSignal.Fire();
		}

		Action backButtonAction;
		/// <summary>
		/// Each press rebuilds the action from the current state and runs it at once. Every State
		/// value has a case, so the stored action is always replaced before it is invoked.
		/// </summary>
		void HandleBackButton()
		{
			switch (this.state)
			{
				case State.INIT:
					this.backButtonAction = null;
					break;
				case State.MAIN:
					this.backButtonAction = () =>
					{
						this.state = State.QUIT_PROMPT;
						// Confirming the dialog quits the application; pressing Escape again while
						// in QUIT_PROMPT hides it and returns to MAIN.
						this.quitConfirmationViewController.ShowWindow(() => Application.Quit());
					};
					break;
				case State.QUIT_PROMPT:
					this.backButtonAction = () =>
					{
						this.state = State.MAIN;
						this.quitConfirmationViewController.HideWindow();
					};
					break;
				case State.INTRO_CUTSCENE:
					this.backButtonAction = () =>
					{
						this.viewIntroCutscene.FinishIntro(true);
					};
					break;
			}

			// execute action
			this.backButtonAction.SafeInvokeCallback();
		}

		private void PrintVersion()
		{
			this.splashWindow.SetTextClientVersionNumberEnabled(true);

			// P is the fallback letter, so PRODUCTION and any unlisted environment both show it.
			string s = "P";
			switch (appEnvironmentData.ENV)
			{
				case AppENV.SANDBOX:
					s = "T";
					break;


				case AppENV.STAGING:
					s = "S";
					break;


				case AppENV.PRODUCTION:
				default:
					break;
			}

			// Joins config version, app version and the environment letter with dashes, so a
			// staging build's label ends in -S.
			this.splashWindow.SetTextClientVersionNumber(string.Format("{0}-{1}-{2}", appEnvironmentData.configVersion, Application.version, s));
		}

		IEnumerator WaitAnimationCompleted(string animationName, Action callback)
		{
			if (splashWindow.animatorMainMenu == null)
			{
				callback.SafeInvokeCallback();
				yield break;
			}

			// Polls once per frame with no timeout; the callback fires on the first frame the
			// animator reports the named state as completed.
			while (true)
			{
				bool check = this.splashWindow.animatorMainMenu.CheckAnimatorStateIsCompleted(animationName);
				if (check)
				{
					callback.SafeInvokeCallback();
					yield break;
				}

				yield return null;
			}
		}

		float delayDuration = 1.0f;
		IEnumerator DoDummyLoad(float delayDuration)
		{
			float elapsedTime = 0;
			// Starts from the bar's current value. Lerp clamps its factor, so the bar shows min(1,
			// initialValue + elapsed/duration): from 0.3 with a 1 s duration it shows 0.8 at 0.5 s
			// and reaches 1 at 0.7 s.
			float initialValue = splashWindow.GetLoadingBarValue();

			while (elapsedTime < delayDuration)
			{
				float val = Mathf.Lerp(0f, 1, initialValue + (elapsedTime / delayDuration));

				splashWindow.SetLoadingBarValue(val);
				elapsedTime += Time.deltaTime;

				yield return null;
			}
		}
	}
}
