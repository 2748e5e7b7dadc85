/*
 * Runs the environment state in which the player picks a decoration variant for the scene objects
 * tied to one quest. Activate gathers those objects and turns on their effects. It hooks the
 * decorate window's preview events and the quest system's add event, opens the Decorate UI and
 * moves the camera, keeping the window non-interactive until the move completes. Finishing a
 * selection does one of three things: it reverts every object to the index read at activation,
 * sends the player to the coin shop when coins fall short, or charges, saves and plays particles.
 * A confirmed quest-triggered choice then shows the area-restored screen and/or the quest dialogue
 * before going to Default. Otherwise the state returns to edit mode or Default.
 */
using System;
using System.Collections;
using Dreamscapes.Dialogue;
using Dreamscapes.Quest;
using Dreamscapes.UI;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentStateDecorate : EnvironmentState
    {
        /// <summary>
        /// Inspector-assigned scene data; Serializable so Unity can show and store it inside a
        /// parent component.
        /// </summary>
        [Serializable]
        public class SceneSettings
        {
            [SerializeField]
            private UIWindowBehaviour uiWindow;

            public UIWindowBehaviour UiWindow { get { return this.uiWindow; } }
        }

        #region Constructs
        /// <summary>
        /// Values passed to the constructor, fixed for the lifetime of this state instance.
        /// </summary>
        private readonly SceneSettings sceneSettings;
        private readonly DecorationsManager decorationsManager;
        private readonly NewCinematicsController cinematicsController;
        private readonly ParticlesController particlesController;
        private readonly AsyncProcessor asyncProcessor;

        /// <summary>
        /// Selects the decoration objects and quest model this state works on; an empty string when
        /// the constructor is not given one.
        /// </summary>
        private readonly string questId;
        /// <summary>
        /// When true, a confirmed choice is written to the finished-quest data and followed by the
        /// area-restored screen or dialogue; when false, the state leaves right after the
        /// particles.
        /// </summary>
        private readonly bool isTriggeredByQuest;
        #endregion

        #region Dependencies
        /// <summary>
        /// Used to resolve the decorate window controller on demand through the property below.
        /// </summary>
        [Inject] private DiContainer _container;
        [Inject] private DecorationUtils decorationUtils;

        [Inject] private UIEvent uiEvent;
        [Inject] private UIModel uiModel;

        [Inject] private QuestSystem questSystem;
        [Inject] private DialogueSystem dialogueSystem;
        [Inject] private DialogueUIController dialogueUiController;

        [Inject] private EnvironmentSignal.ChangeDecorationSignal changeDecorationSignal;
        [Inject] private GlobalSignal.IAPWindowOpenedSignal iapWindowOpenedSignal;
        [Inject] private EnvironmentTutorialSignals.SignalTriggerTutorialStep signalTriggerTutorialStep;
        [Inject] private CloseDialogueSignal closeDialogueSignal;
        [Inject] private EnvironmentSignal.DecorateStateBeginSignal onBeginSignal;
        [Inject] private EnvironmentSignal.DecorateStateFinishSignal onFinishSignal;

        [Inject] private BookKeepingDecorationData decorationData;
        [Inject] private BookKeepingQuestData questData;
        [Inject] private BookKeepingUiData uiData;

        [Inject] private PlayerDataManager playerDataManager;
        [Inject] private PlayerStateData playerStateData;
        [Inject] private PlayerStateDataMutator playerStateDataMutator;
        [Inject] private PlayerDecorationDataMutator playerDecorationDataMutator;

        /// <summary>
        /// Filled in Activate; the handlers, the effect toggling and the revert all loop over it,
        /// so they rely on Activate having run first.
        /// </summary>
        private DecorationObject[] decorationObjects;
        /// <summary>
        /// Index to restore on cancel, read from the first decoration object in Activate; stays -1
        /// when the quest has no objects.
        /// </summary>
        private int previousIndex = -1;

        /// <summary>
        /// Seconds to wait after starting particles before the flow continues.
        /// </summary>
        private float particleDelay = 2f;

        /// <summary>
        /// Resolved from the container on every access rather than cached in a field.
        /// </summary>
        private DecorateWindowController decorateWindowController
        {
            get { return this._container.Resolve<DecorateWindowController>(); }
        }
        #endregion Dependencies

        #region Private Methods
        public EnvironmentStateDecorate(
            EnvironmentStateHandler stateHandler,
            SceneSettings sceneSettings,
            DecorationsManager decorationsManager, NewCinematicsController cinematicsController,
            ParticlesController particlesController, AsyncProcessor asyncProcessor,
            string questId = "", bool isTriggeredByQuest = false
        ) : base(stateHandler)
        {
            this.sceneSettings = sceneSettings;
            this.decorationsManager = decorationsManager;
            this.cinematicsController = cinematicsController;
            this.particlesController = particlesController;
            this.asyncProcessor = asyncProcessor;

            this.questId = questId;
            this.isTriggeredByQuest = isTriggeredByQuest;
        }

        public override void Activate()
        {
            // The back button stays off while decorating; ShowDialogue and Deactivate turn it back
            // on.
            this.uiData.IsBackButtonEnabled = false;

            this.onBeginSignal.Fire(this.questId);

            this.signalTriggerTutorialStep.Fire("ENVIRONMENT_REDECORATE_1A");

            this.decorationObjects = this.decorationsManager.GetSceneObjectsByQuestId(this.questId);
            this.decorationUtils.SetDecorationObjectsActiveQuest(this.decorationObjects, this.questId);

            // With no objects the previous index is left at -1, which a cancel would then apply to
            // nothing.
            if (this.decorationObjects.Length > 0)
            {
                this.previousIndex = this.decorationObjects[0].SelectedIndex;
            }

            ActivateDecorationFx(true);

            QuestModel questModel = this.decorationsManager.GetQuestModelById(questId);
            // The saved index for this quest is handed to the window so the preview opens on the
            // current choice.
            int decorationIndex = this.playerDecorationDataMutator.GetDecorationIndex(questModel.QuestId);

            // These three subscriptions are removed again in Deactivate.
            this.decorateWindowController.OnPreviewItemSelected += OnPreviewItemSelectedHandler;
            this.decorateWindowController.OnPreviewItemFinishSelection += OnPreviewItemFinishSelectionHandler;
            this.questSystem.onQuestAdded += OnQuestAdded;

            this.decorateWindowController.SetPreview(questModel, isTriggeredByQuest, decorationIndex);

            Transform cinematicsTarget = null;

            // The camera aims at an explicit position from the quest model when it overrides the
            // target, otherwise at a target built from the decoration objects.
            if (questModel.IsOverrideCameraTarget)
            {
                cinematicsTarget = this.decorationUtils.CreateCinematicsTarget(questModel.CameraTargetPosition);
            }
            else
            {
                cinematicsTarget = this.decorationUtils.CreateCinematicsTarget(this.decorationObjects);
            }

            ShowDecorateUi(true);

            // The window is non-interactive until the 1f camera move calls back, so no choice can
            // be made mid-move.
            ActivateUi(false);
            this.cinematicsController.MoveCameraTo(cinematicsTarget, 1f, () =>
            {
                ActivateUi(true);
            });
        }


        public override void Deactivate()
        {
            this.uiData.IsBackButtonEnabled = true;

            this.onFinishSignal.Fire(this.questId);
            ActivateDecorationFx(false);

            this.decorateWindowController.OnPreviewItemSelected -= this.OnPreviewItemSelectedHandler;
            this.decorateWindowController.OnPreviewItemFinishSelection -= this.OnPreviewItemFinishSelectionHandler;
            this.questSystem.onQuestAdded -= this.OnQuestAdded;
        }

        /// <summary>
        /// Turns the highlight effect of every decoration object on or off; used on entry, on exit
        /// and after the decorate particles.
        /// </summary>
        private void ActivateDecorationFx(bool isActive)
        {
            for (int i = 0; i < this.decorationObjects.Length; i++)
            {
                this.decorationObjects[i].ActivateFx(isActive);
            }
        }

        /// <summary>
        /// Interactivity is toggled on the CanvasGroup found on or above the window controller, not
        /// on the controller itself.
        /// </summary>
        private void ActivateUi(bool val)
        {
            CanvasGroup canvasGroup = this.decorateWindowController.GetComponentInParent<CanvasGroup>();

            canvasGroup.interactable = val;
        }

        /// <summary>
        /// Applies the previewed index to every object of the quest at once, so they all show the
        /// same variant.
        /// </summary>
        private void OnPreviewItemSelectedHandler(DataBinding.DecoratePreviewItemContext itemcontext)
        {
            for (int i = 0; i < this.decorationObjects.Length; i++)
            {
                this.decorationObjects[i].SetSelectedIndex(itemcontext.Index);
            }
        }

        /// <summary>
        /// Handles the end of a selection: cancel reverts and leaves, an owned item succeeds for
        /// free, an unowned one is charged if coins suffice, otherwise the shop opens.
        /// </summary>
        private void OnPreviewItemFinishSelectionHandler(bool isConfirmed, DataBinding.DecoratePreviewItemContext selectedItemContext)
        {
            bool isSuccessDecorate = false;

            if (!isConfirmed)
            {
                RevertSceneObjectsChanges();
            }
            else
            {
                // Only items not yet purchased cost coins; the price is charged once, here.
                if (!selectedItemContext.IsPurchased)
                {
                    if (this.playerStateDataMutator.IsCoinEnough(selectedItemContext.Price))
                    {
                        isSuccessDecorate = true;

                        this.playerStateDataMutator.UseCoin(selectedItemContext.Price, AnalyticsConst.CoinUsageGoal.CHANGE_DECORATION);
                    }
                    else
                    {
                        // Returns before the Decorate UI is popped, so this state stays active and
                        // subscribed while the shop is pushed on top.
                        this.iapWindowOpenedSignal.Fire(AnalyticsConst.IAPSource.CHANGE_DECORATION);
                        this.uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.IAP_Shop, default(ModalStruct));
                        return;
                    }
                }
                else
                {
                    isSuccessDecorate = true;
                }
            }

            // Reached by both cancel and success; pops the Decorate UI pushed in Activate.
            ShowDecorateUi(false);

            if (isSuccessDecorate)
            {
                // Both calls run even for an already purchased item, recording ownership and the
                // chosen index for this id.
                this.playerDecorationDataMutator.PurchaseDecoration(selectedItemContext.Id, selectedItemContext.Index);
                this.playerDecorationDataMutator.SaveDecorationIndex(selectedItemContext.Id, selectedItemContext.Index);

                if (this.isTriggeredByQuest)
                {
                    this.questData.finishedQuest.Decoration = selectedItemContext.Index;

                    // The coroutines run on the async processor because this state is not a
                    // MonoBehaviour.
                    this.asyncProcessor.StartCoroutine(this.CoDecorate());
                }
                else
                {
                    this.asyncProcessor.StartCoroutine(this.GotoNextStateAfterPlayingDecorateParticle());
                }
                // Runs right after the coroutine is started, so the change signal goes out before
                // the particle wait ends.
                FireDecorationData(selectedItemContext);
            }
            else
            {
                // Cancel path: no save, just leave the state.
                GotoNextState();
            }
        }

        /// <summary>
        /// Plays particles with the main canvas hidden, shows the canvas again, then leaves the
        /// state.
        /// </summary>
        private IEnumerator GotoNextStateAfterPlayingDecorateParticle()
        {
            yield return PlayParticleRoutine();
            this.uiEvent.TriggerSetMainCanvasVsibility(true);

            GotoNextState();
        }

        /// <summary>
        /// Returns to edit mode when that is where the player came from, otherwise to Default.
        /// </summary>
        private void GotoNextState()
        {
            if (this.stateHandler.PrevStateEnum == EnvironmentStates.DecorateEditMode)
            {
                this.stateHandler.ChangeState(EnvironmentStates.DecorateEditMode);
            }
            else
            {
                this.stateHandler.ChangeState(EnvironmentStates.Default);
            }
        }

        /// <summary>
        /// Hides the main canvas and waits particleDelay seconds (2 by default); each caller shows
        /// the canvas again afterwards.
        /// </summary>
        private IEnumerator PlayParticleRoutine()
        {
            this.uiEvent.TriggerSetMainCanvasVsibility(false);

            PlayParticles();
            yield return new WaitForSeconds(this.particleDelay);
        }

        /// <summary>
        /// Quest-triggered follow-up: particles, effects off, then the area-restored screen or the
        /// dialogue. The state change happens later, when the dialogue closes.
        /// </summary>
        private IEnumerator CoDecorate()
        {
            yield return PlayParticleRoutine();

            ActivateDecorationFx(false);

            QuestModel questModel = this.decorationsManager.GetQuestModelById(this.questId);

            if (questModel.IsAreaRestored)
            {
                ShowAreaRestored();
            }
            else
            {
                ShowDialogue();
            }

            // The main canvas comes back one second after the area-restored screen or dialogue was
            // opened.
            yield return new WaitForSeconds(1f);
            this.uiEvent.TriggerSetMainCanvasVsibility(true);
        }

        /// <summary>
        /// Pushes the area-restored screen and shows the dialogue once that screen has finished
        /// hiding.
        /// </summary>
        private void ShowAreaRestored()
        {
            this.uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_AreaRestored, default(ModalStruct));

            // Declared as null first so the lambda can refer to itself and unsubscribe on the
            // first matching hide; the dialogue therefore opens only once.
            UIEventHandler.OnUiTransitionEvent onUiTransitionHideHandler = null;
            onUiTransitionHideHandler = (UIState hiddenState) =>
            {
                if (hiddenState.Name == EnumState.MainMenu_AreaRestored)
                {
                    UIEventHandler.OnUiHideFinishedEvent -= onUiTransitionHideHandler;

                    this.ShowDialogue();
                }
            };

            UIEventHandler.OnUiHideFinishedEvent += onUiTransitionHideHandler;
        }

        /// <summary>
        /// Plays particles on the decoration objects and the scene particles registered under the
        /// quest id.
        /// </summary>
        private void PlayParticles()
        {
            this.particlesController.PlayPresetParticles(this.decorationObjects);
            this.particlesController.PlaySceneParticles(this.questId);
        }

        /// <summary>
        /// Removes and re-adds the quest under the same id.
        /// </summary>
        private void FinishQuest()
        {
            this.questSystem.RemoveQuest(this.questId);
            this.questSystem.AddQuest(this.questId);
        }

        /// <summary>
        /// Fills a fresh change record in the shared bookkeeping data, then fires the change
        /// signal, so listeners read the values set here.
        /// </summary>
        private void FireDecorationData(DataBinding.DecoratePreviewItemContext itemContext)
        {
            QuestModel questModel = this.decorationsManager.GetQuestModelById(this.questId);

            this.decorationData.changeDecorationData = new ChangeDecorationData();
            this.decorationData.changeDecorationData.environmentId = itemContext.ItemName;
            this.decorationData.changeDecorationData.questId = itemContext.Id;
            this.decorationData.changeDecorationData.goal = questModel.Goal;
            // Stored one-based: a picked Index of 0 is written as 1, Index 2 as 3.
            this.decorationData.changeDecorationData.pickedDecorationIndex = itemContext.Index + 1;
            this.decorationData.changeDecorationData.coinUsed = itemContext.Price;
            changeDecorationSignal.Fire();
        }

        /// <summary>
        /// True pushes the Decorate UI state; false pops the top UI state, which is assumed to be
        /// the Decorate one.
        /// </summary>
        private void ShowDecorateUi(bool isShow)
        {
            if (isShow)
            {
                this.uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Decorate, default(ModalStruct));
            }
            else
            {
                this.uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None, default(ModalStruct));
            }
        }

        private void ShowDialogue()
        {
            // Re-enables the back button that Activate disabled, since the dialogue ends the
            // decorating part.
            this.uiData.IsBackButtonEnabled = true;

            this.dialogueUiController.ShowDialogue(this.questId, 1);
            // The quest is removed and re-added right after its dialogue is opened.
            this.FinishQuest();

            // One-shot listener: on the first dialogue close it removes itself and returns to
            // Default.
            Action<string, bool> onDialogueFinished = null;
            onDialogueFinished = (string a, bool b) =>
            {
                this.closeDialogueSignal.Unlisten(onDialogueFinished);
                this.stateHandler.ChangeState(EnvironmentStates.Default);
            };

            this.closeDialogueSignal.Listen(onDialogueFinished);
        }

        /// <summary>
        /// Puts every object back on the index read in Activate, undoing any previews.
        /// </summary>
        private void RevertSceneObjectsChanges()
        {
            for (int i = 0; i < this.decorationObjects.Length; i++)
            {
                this.decorationObjects[i].SetSelectedIndex(this.previousIndex);
            }
        }

        /// <summary>
        /// While this state is active, any added quest gets its dialogue shown with argument 0.
        /// </summary>
        private void OnQuestAdded(string questId, global::Dreamscapes.Quest.Quest quest)
        {
            this.dialogueUiController.ShowDialogue(questId, 0);
        }
        #endregion
    }
}
