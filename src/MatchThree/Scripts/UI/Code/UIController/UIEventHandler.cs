/*
 * Routes UI signals into changes of the shared UIModel, then animates the resulting window
 * changes. While the component is enabled, the handlers for state, modal and show/hide signals
 * update uiModel and call uiEvent.TriggerChangeActiveWindow. HandleChangeActiveWindow drains
 * uiModel's pending remove and enter lists into hide and show animation streams. Once exits,
 * enters and a short delay have all finished, it raises the static show/hide-finished events and
 * restores interactivity. HandleBackButton picks a per-state reaction based on
 * uiModel.activeState, often by firing _changeStateSignal back through this same handler.
 */
using System;
using Fentaza.Dreamscapes;
using Dreamscapes.UI;

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;

using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    public class UIEventHandler : MonoBehaviour
    {
        /// <summary>
        /// Signature shared by the static show-finished and hide-finished events; it receives the
        /// UIState whose windows finished animating.
        /// </summary>
        public delegate void OnUiTransitionEvent(UIState window);

        /// <summary>
        /// Backs the resolver properties below, which call Resolve on every read instead of holding
        /// an injected reference.
        /// </summary>
        [Inject] DiContainer container;
        [Inject] private UIModel uiModel;
        [Inject] private UIEvent uiEvent;
        /// <summary>
        /// Holds the IsInteractable flag mirrored by SetUIInteractable and
        /// HandleSetCanvasMainVisibility, and the IsBackButtonEnabled gate read by
        /// HandleBackButton.
        /// </summary>
        [Inject] private BookKeepingUiData bookkeepingUIData;
        [Inject] private ZenjectSceneLoader sceneLoader;
        [Inject] private ChangeStateSignal _changeStateSignal;
        [Inject] private ChangeWindowSignal _changeWindowSignal;
        [Inject] private ChangeTabSignal _changeTabSignal;
        [Inject] private SetModalSignal _setModalSignal;
        [Inject] private SetMainCanvasVisibilitySignal _setMainCanvasVisibilitySignal;
        [Inject] private PlayerBackButtonSignal _playerBackButtonSignal;
        //new modal implementation
        [Inject] private ShowModalSignal _showModalSignal;
        [Inject] private CloseModalSignal _closeModalSignal;
        //new show/hide
        [Inject] private ShowUISignal _showUISignal;
        [Inject] private HideUISignal _hideUISignal;

        /// <summary>
        /// Fired after state and modal-show changes so other listeners learn the behaviour and
        /// target that were applied.
        /// </summary>
        [Inject] private UIModelStateChangedSignal _uiModelStateChangedSignal;

        /// <summary>
        /// Static, so subscribers need no reference to a handler instance; raised only through
        /// OnUiShowFinished and OnUiHideFinished.
        /// </summary>
        public static event OnUiTransitionEvent OnUiShowFinishedEvent;
        public static event OnUiTransitionEvent OnUiHideFinishedEvent;

        /// <summary>
        /// The null check makes raising safe when nothing has subscribed.
        /// </summary>
        public static void OnUiShowFinished(UIState state)
        {
            if (OnUiShowFinishedEvent != null)
            {
                OnUiShowFinishedEvent(state);
            }
        }

        public static void OnUiHideFinished(UIState state)
        {
            if (OnUiHideFinishedEvent != null)
            {
                OnUiHideFinishedEvent(state);
            }
        }

        /// <summary>
        /// Each read resolves the controller from the container, so it is looked up only when the
        /// back button reaches MainMenu_Dialog.
        /// </summary>
        private global::Dreamscapes.UI.DialogueUIController _dialogueController
        {
            get
            {
                return container.Resolve<global::Dreamscapes.UI.DialogueUIController>();
            }
        }

        private CanvasGUIGame _canvasMatchThreeGame 
        {
            get
            {
                return container.Resolve<CanvasGUIGame>();
            }
        }

        private CanvasGUIQuitMatchThree _canvasMatchThreeQuit
        {
            get
            {
                return container.Resolve<CanvasGUIQuitMatchThree>();
            }
        }

        private CanvasGUILoadoutBooster _canvasGUILoadoutBooster
        {
            get
            {
                return container.Resolve<CanvasGUILoadoutBooster>();
            }
        }

        private GUIPanelNotEnoughBooster _canvasPanelNotEnoughBooster
        {
            get
            {
                return container.Resolve<GUIPanelNotEnoughBooster>();
            }
        }

        private MatchThreePostWinManager _matchThreePostWinManager
        {
            get
            {
                return container.Resolve<MatchThreePostWinManager>();
            }
        }

        private GUIPanelPlayOn _guiPanelPlayOn
        {
            get
            {
                return container.Resolve<GUIPanelPlayOn>();
            }
        }

        private ViewIntroCutscene _viewIntroCutscene
        {
            get
            {
                return container.Resolve<ViewIntroCutscene>();
            }
        }

        /// <summary>
        /// Each Listen here is paired with an Unlisten in OnDisable using the same method group, so
        /// a disabled component reacts to none of these signals.
        /// </summary>
        private void OnEnable()
        {
            _changeStateSignal.Listen(HandleChangeActiveState);
            _changeWindowSignal.Listen(HandleChangeActiveWindow);
            _changeTabSignal.Listen(HandleChangeActiveTab);

            _setMainCanvasVisibilitySignal.Listen(HandleSetCanvasMainVisibility);

            _playerBackButtonSignal.Listen(HandleBackButton);

            _showModalSignal.Listen(HandleShowModal);
            _closeModalSignal.Listen(HandleCloseModal);

            _showUISignal.Listen(HandleShowUI);
            _hideUISignal.Listen(HandleHideUI);
        }

        private void OnDisable()
        {
            _changeStateSignal.Unlisten(HandleChangeActiveState);
            _changeWindowSignal.Unlisten(HandleChangeActiveWindow);
            _changeTabSignal.Unlisten(HandleChangeActiveTab);

            _setMainCanvasVisibilitySignal.Unlisten(HandleSetCanvasMainVisibility);

            _playerBackButtonSignal.Unlisten(HandleBackButton);

            _showModalSignal.Unlisten(HandleShowModal);
            _closeModalSignal.Unlisten(HandleCloseModal);

            _showUISignal.Unlisten(HandleShowUI);
            _hideUISignal.Unlisten(HandleHideUI);
        }

        /// <summary>
        /// PushState and GoToState both reach uiModel.GoToState with the behaviour passed along,
        /// and PopState ignores targetState. Any other behaviour leaves the model unchanged but
        /// still triggers a window change and fires the changed signal.
        /// </summary>
        public void HandleChangeActiveState(EnumButtonBehavior buttonBehavior, EnumState targetState)
        {
            switch (buttonBehavior)
            {
                case EnumButtonBehavior.PushState:
                case EnumButtonBehavior.GoToState:
                    uiModel.GoToState(buttonBehavior, targetState);
                    break;

                case EnumButtonBehavior.PopState:
                    uiModel.PopState();
                    break;
            }

            // Passing true makes the window transition block input until its animations end.
            uiEvent.TriggerChangeActiveWindow(true);

            _uiModelStateChangedSignal.Fire(buttonBehavior, targetState);
        }

        /// <summary>
        /// Diffs the windows of the pending states against the active state, hides those that are
        /// leaving, and shows those that are entering. It unblocks input only after all exits, then
        /// all enters, then a 0.2 second pause have completed.
        /// </summary>
        public void HandleChangeActiveWindow(bool shouldAffectInteractable)
        {
            // Snapshots are taken now because the delayed callback runs later, when uiModel may
            // already point at other states.
            UIState prevStateCache = uiModel.prevState;
            UIState activeStateCache = uiModel.activeState;

            if (shouldAffectInteractable)
            {
                SetUIInteractable(false);
            }

            List<IObservable<Unit>> exitObservables = new List<IObservable<Unit>>();
            List<IObservable<Unit>> enterObservables = new List<IObservable<Unit>>();

            //- Get all window behaviours to exit
            List<UIWindowBehaviour> popStateWindowBehaviours = new List<UIWindowBehaviour>();
            List<UIWindowBehaviour> nonPopWindowBehaviours = new List<UIWindowBehaviour>();
            List<UIWindowBehaviour> nonPopEnterWindowBehaviours = new List<UIWindowBehaviour>();

            // Copies fix the set of states handled by this call, so the RemoveAll calls below
            // clear only those states and leave anything added later for the next call.
            List<UIState> tempRemoveModal = new List<UIState>(uiModel.PendingAnimateModalRemoveStates);
            List<UIState> tempRemoveState = new List<UIState>(uiModel.PendingAnimateRemoveStates);
            List<UIState> tempEnterState = new List<UIState>(uiModel.PendingAnimateEnterState);

            if (tempRemoveModal.Count > 0)
            {
                // Only windows that the now-active state does not also use are hidden. For
                // example, with modal windows {A, B} and active windows {B, C}, only A is hidden
                // and B stays on screen.
                popStateWindowBehaviours = tempRemoveModal
                    .SelectMany(popState => popState.WindowBehaviours, (popState, windowBehaviour) => new { popState, windowBehaviour })
                    .Where(a => !activeStateCache.WindowBehaviours.Contains(a.windowBehaviour))
                    .Select(a => a.windowBehaviour)
                    .ToList();
            }

            if (tempRemoveState.Count > 0)
            {
                // The anonymous pair is only an intermediate value; only the window behaviour is
                // kept.
                nonPopWindowBehaviours = tempRemoveState
                    .SelectMany(popState => popState.WindowBehaviours, (popState, windowBehaviour) => new { popState, windowBehaviour })
                    .Where(a => !activeStateCache.WindowBehaviours.Contains(a.windowBehaviour))
                    .Select(a => a.windowBehaviour)
                    .ToList();
            }

            if (tempEnterState.Count > 0)
            {
                // Except drops windows that are being hidden as removed states and also removes
                // duplicates. For example, enter windows {C, D, C} with removed windows {D} give
                // {C}. Windows of removed modals are not excluded here.
                nonPopEnterWindowBehaviours = tempEnterState
                    .SelectMany(enterState => enterState.WindowBehaviours, (enterState, windowBehaviour) => windowBehaviour)
                    .Except(nonPopWindowBehaviours)
                    .ToList();
            }

            //- Trigger exit animation of each window behaviour
            int popExitBehaviourLoopIndex = 0;
            // Streams are only collected here; WhenAll below combines them so completion can be
            // awaited.
            for (popExitBehaviourLoopIndex = 0; popExitBehaviourLoopIndex < popStateWindowBehaviours.Count; popExitBehaviourLoopIndex++)
            {
                exitObservables.Add(UIWindowGroup.HideWindowStream(popStateWindowBehaviours[popExitBehaviourLoopIndex]));
            }

            int nonPopExitBehaviourLoopIndex = 0;
            for (nonPopExitBehaviourLoopIndex = 0; nonPopExitBehaviourLoopIndex < nonPopWindowBehaviours.Count; nonPopExitBehaviourLoopIndex++)
            {
                exitObservables.Add(UIWindowGroup.HideWindowStream(nonPopWindowBehaviours[nonPopExitBehaviourLoopIndex]));
            }

            //- Trigger enter animation of each window behaviour
            int nonPopEnterBehaviourLoopIndex = 0;
            for (nonPopEnterBehaviourLoopIndex = 0; nonPopEnterBehaviourLoopIndex < nonPopEnterWindowBehaviours.Count; nonPopEnterBehaviourLoopIndex++)
            {
                enterObservables.Add(UIWindowGroup.ShowWindowStream(nonPopEnterWindowBehaviours[nonPopEnterBehaviourLoopIndex]));
            }

            // Clears the processed pending entries by membership in the snapshots.
            uiModel.PendingAnimateModalRemoveStates.RemoveAll(x => tempRemoveModal.Contains(x));
            uiModel.PendingAnimateRemoveStates.RemoveAll(x => tempRemoveState.Contains(x));
            uiModel.PendingAnimateEnterState.RemoveAll(x => tempEnterState.Contains(x));

            // Chains three phases: wait for every exit stream, then every enter stream, then a 0.2
            // second timer on the main thread. The timer ignores time scale, so a paused game does
            // not stall the transition.
            IObservable<long> waitAllAnimationDelay = Observable.WhenAll(exitObservables).SelectMany(exit =>
            {
                return Observable.WhenAll(enterObservables);
            }, (exit, enter) => new { exit = exit, enter = enter }).SelectMany(a => { return Observable.Timer(System.TimeSpan.FromSeconds(0.2f), Scheduler.MainThreadIgnoreTimeScale); }
            , (a, delay) => { return delay; });

            // Runs once when the timer emits. The hide event for the previous state is raised
            // before the show event for the active state. Interactivity is restored only if this
            // call disabled it.
            waitAllAnimationDelay.Subscribe(onNext => {

                UIEventHandler.OnUiHideFinished(prevStateCache);
                UIEventHandler.OnUiShowFinished(activeStateCache);

                if (shouldAffectInteractable)
                {
                    SetUIInteractable(true);
                }

            }, onError => {
                // On error the message is only logged.
                Debug.LogError(onError.Message);
            }, () => { });
        }

        /// <summary>
        /// Showing a modal is reported on the changed signal as a GoToState to targetState. Closing
        /// a modal fires no changed signal.
        /// </summary>
        private void HandleShowModal(EnumState targetState)
        {
            uiModel.ShowModal(targetState);
            uiEvent.TriggerChangeActiveWindow(true);

            _uiModelStateChangedSignal.Fire(EnumButtonBehavior.GoToState, targetState);
        }

        private void HandleCloseModal()
        {
            uiModel.ClearModal();
            uiEvent.TriggerChangeActiveWindow(true);
        }

        /// <summary>
        /// Show and hide pass false, so input stays enabled while these windows animate.
        /// </summary>
        private void HandleShowUI(EnumState targetState)
        {
            uiModel.ShowUIWindow(targetState);
            uiEvent.TriggerChangeActiveWindow(false);
        }

        private void HandleHideUI(EnumState targetState)
        {
            uiModel.HideUIWindow(targetState);
            uiEvent.TriggerChangeActiveWindow(false);
        }

        /// <summary>
        /// Changes only the interactable flag of every canvas group, leaving alpha and raycast
        /// blocking as they are, and records the flag.
        /// </summary>
        private void SetUIInteractable(bool IsInteractable)
        {
            for (int i = 0; i < uiModel.canvasGroup.Length; i++)
            {
                uiModel.canvasGroup[i].interactable = IsInteractable;
            }

            bookkeepingUIData.IsInteractable = IsInteractable;
        }

        /// <summary>
        /// The tab behaviour updates its own objects; this handler only forwards the call.
        /// </summary>
        public void HandleChangeActiveTab(UITabBehaviour tabBehavior)
        {
            tabBehavior.UpdateGameObject();
        }

        /// <summary>
        /// Unlike SetUIInteractable, this also sets alpha and raycast blocking, so false fully
        /// hides the main canvases and lets clicks pass through.
        /// </summary>
        public void HandleSetCanvasMainVisibility(bool isVisible)
        {
            for (int i = 0; i < uiModel.canvasGroup.Length; i++)
            {
                uiModel.canvasGroup[i].blocksRaycasts = isVisible ? true : false;
                uiModel.canvasGroup[i].interactable = isVisible ? true : false;
                uiModel.canvasGroup[i].alpha = isVisible ? 1f : 0f;
            }

            bookkeepingUIData.IsInteractable = isVisible;
        }

        /// <summary>
        /// Does nothing while the back button is disabled; otherwise it reacts according to the
        /// name of the active state.
        /// </summary>
        public void HandleBackButton()
        {
            if (!bookkeepingUIData.IsBackButtonEnabled)
                return;

            UIState stateCache = uiModel.activeState;

            switch (stateCache.Name)
            {
                case EnumState.Modal:
                    // The modal's own back callback is optional; the modal state is popped whether
                    // or not the callback exists.
                    if (ModalViewController.OnBackButtonPressed != null)
                    {
                        ModalViewController.OnBackButtonPressed();
                    }
                    _changeStateSignal.Fire(EnumButtonBehavior.PopState, EnumState.None);
                    break;
                
                case EnumState.MatchThree_InGame:
                    _canvasMatchThreeGame.ToggleSettings();
                    break;

                case EnumState.MatchThree_Quit:
                    _canvasMatchThreeQuit.Close();
                    break;

                case EnumState.MatchThree_OutOfMoves:
                    _guiPanelPlayOn.OnBackButtonPressed();
                    break;

                case EnumState.MatchThree_Result:
                case EnumState.MatchThree_Lose:
                    _matchThreePostWinManager.BackToEnvironmentAfterWin();
                    break;

                case EnumState.MainMenu:
                    // Compares the active scene name exactly. In that scene, back loads the
                    // environment through the loading screen instead of offering to quit.
                    if (SceneManager.GetActiveScene().name.Equals("06-Periodic-Challenge-Menu"))
                    {
                        SceneLoaderWrapper.LoadLoadingScreenToScene("04-Environment", sceneLoader);
                    }
                    else
                    {
                        // Pushes the modal state first, then configures it. All three callbacks
                        // pop the modal, and only the second also quits the application.
                        _changeStateSignal.Fire(EnumButtonBehavior.GoToState, EnumState.Modal);
                        _setModalSignal.Fire(new ModalStruct("choice-mainmenu-quit",
                                                            () => { _changeStateSignal.Fire(EnumButtonBehavior.PopState, EnumState.None); },
                                                            () => { _changeStateSignal.Fire(EnumButtonBehavior.PopState, EnumState.None); Application.Quit(); },
                                                            () => { _changeStateSignal.Fire(EnumButtonBehavior.PopState, EnumState.None); }));
                    }
                    break;

                case EnumState.MainMenu_DayComplete:
                    // Back from day-complete advances to new-day, and back from new-day goes to
                    // Empty.
                    _changeStateSignal.Fire(EnumButtonBehavior.GoToState, EnumState.MainMenu_NewDay);
                    break;

                case EnumState.MainMenu_NewDay:
                    _changeStateSignal.Fire(EnumButtonBehavior.GoToState, EnumState.Empty);
                    break;

                case EnumState.MainMenu_Dialog:
                    _dialogueController.SkipDialogue();
                    break;

                case EnumState.Splash_MainMenu:
                    _changeStateSignal.Fire(EnumButtonBehavior.GoToState, EnumState.Splash_Quit);
                    break;

                case EnumState.Splash_IntroCutscene:
                    // Passes true to FinishIntro, so back ends the intro cutscene.
                    _viewIntroCutscene.FinishIntro(true);
                    break;

                case EnumState.MoreHammer:
                    _canvasPanelNotEnoughBooster.Close();
                    break;

                case EnumState.Generic_Loadout:
                    _canvasGUILoadoutBooster.Close();
                    break;

                // Do nothing for these states
                case EnumState.Transition_BlockerModal:
                case EnumState.Splash_Update_Required:
                case EnumState.Empty:
                case EnumState.Decorate:
                    break;

                default:
                    // Any state not listed above simply pops.
                    _changeStateSignal.Fire(EnumButtonBehavior.PopState, EnumState.None);
                    break;
            }
        }
    }
}
