/*
 * Runs the splash scene's start-up loading and publishes progress, text and state into
 * BookKeepingSplashData instead of driving views directly. Start builds one observable chain:
 * dialogue then quest initialisation, the initial data load, then a short animated fill of the
 * loading value. A local player data load runs first when earlier player data did not load
 * properly. When the chain ends, by completing or failing, the finish signal fires and the version
 * check picks either the update-required state or the MAIN splash state. Progress and error
 * signals and the login button's static event are hooked only while the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dreamscapes.Dialogue;
using Dreamscapes.Quest;
using UniRx;
using UnityEngine;
using Zenject;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;

namespace Fentaza.Dreamscapes.UI
{
	public class NewSplashController : MonoBehaviour
	{
		[Inject] private DialogueSystem dialogueSystem = null;
		[Inject] private QuestSystem questSystem = null;
		[Inject] private BookKeepingPlayerData bookKeepingPlayerData = null;
		[Inject] private BookKeepingLoadData bookKeepingLoadData = null;
		[Inject] private BookKeepingSplashData bookKeepingSplashData = null;
		[Inject] private GlobalSignal.InitialLoadingStartSignal initialLoadingStartSignal = null;
		[Inject] private GlobalSignal.InitialLoadingFinishSignal initialLoadingFinishSignal = null;
        [Inject] private GlobalSignal.LoginFacebookSignal loginFacebookSignal = null;
		[Inject] private UIEvent _uiEvent = null;
		[Inject] private InitialLoadSystem initialLoadSystem = null;
		[Inject] private InitialLoadSignal.Progress_Signal Progress_Signal = null;
		[Inject] private InitialLoadSignal.Error_Signal Error_Signal = null;

		/// <summary>
		/// Loading value that OnComplete writes when splash initialisation reports completion.
		/// </summary>
		private const float INIT_LOAD_SYSTEM_OFFSET = 0.3f;
		/// <summary>
		/// Seconds the trailing dummy load takes to animate the loading value; Start passes it to
		/// DoDummyLoad.
		/// </summary>
		private float delayDuration = 1.0f;

		void OnEnable()
		{
			Progress_Signal.Listen(OnProgress);
			Error_Signal.Listen(OnError);
            // This is a static event, so OnDisable removes the handler; without that the event
            // would keep calling into a disabled or destroyed instance.
            SplashMainMenuViewController.OnLoginButtonClicked += OnLoginButtonClicked;
		}

		void OnDisable()
		{
			Progress_Signal.Unlisten(OnProgress);
			Error_Signal.Unlisten(OnError);
            SplashMainMenuViewController.OnLoginButtonClicked -= OnLoginButtonClicked;
		}

        private void OnLoginButtonClicked()
        {
            this.loginFacebookSignal.Fire();
        }

		void Start()
		{
			// INIT is set before any load work starts, so observers of splashState see the loading
			// phase first.
			this.bookKeepingSplashData.splashState.Value = SplashState.INIT;
			this.initialLoadingStartSignal.Fire();

			// Nothing below runs until Subscribe. Each SelectMany starts its stage only when the
			// previous stage emits, and the last selector keeps only the coroutine's value, which
			// Subscribe ignores.
			var flow =
				InitDialogueAndQuest()
						.SelectMany(init => initialLoadSystem.StartLoadData(), (init, initLoad) => new {init, initLoad})
						.SelectMany(a => Observable.FromCoroutine(() => DoDummyLoad(delayDuration)),
							(a, dummy) => dummy);

			// Concat subscribes to the main chain only after LoadLocalPlayerData completes, so
			// dialogue and quest init follow the local load; if that load errors, the main chain
			// never starts.
			if (!bookKeepingLoadData.playerDataLoadedProperly)
			{
				flow =
					initialLoadSystem.LoadLocalPlayerData()
						.Concat(
							flow
						);
			}

			// Finally runs whether the chain completes or errors, so the finish signal and version
			// check always happen; GoToMain still refuses to leave INIT when player data did not
			// load properly.
			flow
			.Finally(() => 
			{
				this.initialLoadingFinishSignal.Fire();
                CheckVersion();
			})
			.Subscribe(result => { }, error =>
			{
				if (error != null && error.Message != null)
				{
					Debug.LogError(error.Message);
				}
				else
				{
					Debug.LogError("Init dialogue and quest error");
				}
			},
			() =>
			{
			});
		}

		/// <summary>
		/// Init dialogue and quest
		/// </summary>
		private IObservable<string> InitDialogueAndQuest()
		{
			// The current I2 language name is mapped to LocalizationLang once, when the observable
			// is built, not each time it is subscribed.
			var lang = (LocalizationLang)CodeBureau.StringEnum.Parse(typeof(LocalizationLang), I2.Loc.LocalizationManager.CurrentLanguage);

			return Observable.Create<string>(obs =>
			{
				this.bookKeepingSplashData.splashLoadingText.Value = LocalizationWrapper.GetTranslation("UI-new/loading/window/loading");
				// Quest init starts only after dialogue init succeeds and its language is applied;
				// an error from either stage becomes OnError with a prefix naming that stage.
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

				// Disposal cancels nothing, and the dialogue and quest callbacks stay attached.
				return Disposable.Empty;
			});
		}

		private void OnProgress(ProgressNotifier progress)
		{
			this.bookKeepingSplashData.splashLoadingValue.Value = progress.CurrentPercent;
			this.bookKeepingSplashData.splashInfoText.Value = progress.CurrentMessage;
		}

		private void OnError(InitialLoadError error)
		{
			// Errors not flagged for a window are dropped here; others are stored for the modal
			// before the UI moves to Splash_Modal.
			if (error.shouldShowErrorWindow)
			{
				bookKeepingSplashData.modalErrorData.Value = error;
				this._uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Splash_Modal, new ModalStruct());
			}
		}

		private void OnComplete()
		{
			this.bookKeepingSplashData.splashLoadingValue.Value = INIT_LOAD_SYSTEM_OFFSET;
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
			// Stays in INIT when player data did not load properly, so the main menu never opens
			// over missing data.
			if (!bookKeepingLoadData.playerDataLoadedProperly) return;

			this.bookKeepingSplashData.splashState.Value = SplashState.MAIN;
		}

		private void GoToUpdateRequired()
		{
			_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Splash_Update_Required, new ModalStruct());
		}

		IEnumerator DoDummyLoad(float delayDuration)
		{
			float elapsedTime = 0;
			// Continues from the current loading value. Lerp clamps its factor, so the value is
			// min(1, initialValue + elapsed/duration): starting at 0.3 with a 1 s duration it
			// reads 0.8 at 0.5 s and reaches 1 at 0.7 s.
			float initialValue = this.bookKeepingSplashData.splashLoadingValue.Value;

			while (elapsedTime < delayDuration)
			{
				float val = Mathf.Lerp(0f, 1, initialValue + (elapsedTime / delayDuration));

				this.bookKeepingSplashData.splashLoadingValue.Value = val;
				elapsedTime += Time.deltaTime;

				yield return null;
			}
		}
	}
}
