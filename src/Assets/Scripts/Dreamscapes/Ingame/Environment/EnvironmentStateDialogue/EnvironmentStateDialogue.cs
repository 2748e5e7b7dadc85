/*
 * Runs the environment state that plays a quest's closing sequence without any decoration choice.
 * Activate fires the decorate-begin signal with the quest id, listens for newly added quests, and
 * either moves the camera to the quest's override target first or continues at once.
 * OnActivateDone shows the area-restored screen and then the dialogue when the quest model marks
 * the area restored, otherwise only the dialogue. Closing that dialogue switches to Default, and
 * Deactivate fires the finish signal and drops the quest listener.
 */
using System;
using Dreamscapes.Dialogue;
using Dreamscapes.Quest;
using Dreamscapes.UI;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentStateDialogue : EnvironmentState
    {
        #region Constructs
        private readonly DecorationsManager decorationsManager;
        private readonly NewCinematicsController cinematicsController;

        /// <summary>
        /// Identifies the quest whose model, dialogue and quest entry this state handles; empty
        /// string when not given.
        /// </summary>
        private readonly string questId;
        #endregion

        #region Dependencies
        [Inject] private UIEvent uiEvent;
        [Inject] private UIModel uiModel;

        [Inject] private DialogueUIController dialogueUiController;
        [Inject] private DialogueSystem dialogueSystem;
        [Inject] private CloseDialogueSignal closeDialogueSignal;
        [Inject] private DecorationUtils decorationUtils;
        [Inject] private QuestSystem questSystem;

        [Inject] private EnvironmentSignal.DecorateStateBeginSignal onBeginSignal;
        [Inject] private EnvironmentSignal.DecorateStateFinishSignal onFinishSignal;

        [Inject] private ChangeStateSignal uiChangeStateSignal;
        [Inject] private BookKeepingUiData uiData;
        #endregion Dependencies

        public EnvironmentStateDialogue(
            EnvironmentStateHandler stateHandler,
            DecorationsManager decorationsManager, NewCinematicsController cinematicsController,
            string questId = ""
        ) : base(stateHandler)
        {
            this.decorationsManager = decorationsManager;
            this.cinematicsController = cinematicsController;

            this.questId = questId;
        }

        /// <summary>
        /// Looked up on every access, so OnActivateDone reads the model as it is after the camera
        /// move.
        /// </summary>
        private QuestModel CurrentQuestModel { get { return this.decorationsManager.GetQuestModelById(this.questId); } }

        public override void Activate()
        {
            this.onBeginSignal.Fire(questId);

            // Subscribed until Deactivate; any quest added meanwhile gets its dialogue shown.
            this.questSystem.onQuestAdded += this.OnQuestAdded;

            QuestModel questModel = this.decorationsManager.GetQuestModelById(this.questId);

            // With an override target the rest waits for the 1f camera move to call back;
            // otherwise it runs synchronously inside Activate.
            if (questModel.IsOverrideCameraTarget)
            {
                Transform cinematicsTarget = this.decorationUtils.CreateCinematicsTarget(questModel.CameraTargetPosition);
                this.cinematicsController.MoveCameraTo(cinematicsTarget, 1f, this.OnActivateDone);
            }
            else
            {
                this.OnActivateDone();
            }
        }

        private void OnActivateDone()
        {
            if (this.CurrentQuestModel.IsAreaRestored)
            {
                this.ShowAreaRestored();
            }
            else
            {
                this.ShowDialogue();
            }
        }

        public override void Deactivate()
        {
            this.onFinishSignal.Fire(this.questId);

            this.questSystem.onQuestAdded -= this.OnQuestAdded;
        }

        /// <summary>
        /// Pushes the area-restored screen and enables the back button. One listener disables it
        /// again when that screen is popped. A second listener opens the dialogue once the screen
        /// finishes hiding.
        /// </summary>
        private void ShowAreaRestored()
        {
            this.uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_AreaRestored, default(ModalStruct));
            this.uiData.IsBackButtonEnabled = true;

            Action<EnumButtonBehavior, EnumState> onChangeStateSignal = null;

            // Acts only on a pop whose previous UI state is the area-restored screen; then
            // unsubscribes itself and turns the back button off again.
            onChangeStateSignal = (EnumButtonBehavior enumButtonBehaviour, EnumState enumState) =>
            {
                if (enumButtonBehaviour == EnumButtonBehavior.PopState)
                {
                    if (this.uiModel.prevState.Name == EnumState.MainMenu_AreaRestored)
                    {
                        this.uiChangeStateSignal.Unlisten(onChangeStateSignal);

                        this.uiData.IsBackButtonEnabled = false;
                    }
                }
            };

            UIEventHandler.OnUiTransitionEvent onUiTransitionHideHandler = null;
            // Unsubscribes on the first hide of the area-restored screen, so the dialogue opens
            // exactly once.
            onUiTransitionHideHandler = (UIState hiddenState) =>
            {
                Debug.Log("Hidden State: " + hiddenState.Name);

                if (hiddenState.Name == EnumState.MainMenu_AreaRestored)
                {
                    UIEventHandler.OnUiHideFinishedEvent -= onUiTransitionHideHandler;

                    this.ShowDialogue();
                }
            };


            UIEventHandler.OnUiHideFinishedEvent += onUiTransitionHideHandler;
            this.uiChangeStateSignal.Listen(onChangeStateSignal);
        }

        /// <summary>
        /// Opens the quest dialogue with argument 1, finishes the quest, and waits for the dialogue
        /// to close before going to Default.
        /// </summary>
        private void ShowDialogue()
        {
            this.dialogueUiController.ShowDialogue(this.questId, 1);
            this.FinishQuest();

            Action<string, bool> onDialogueFinished = null;
            // One-shot: removes itself on the first close, then changes to Default.
            onDialogueFinished = (string a, bool b) =>
            {
                this.closeDialogueSignal.Unlisten(onDialogueFinished);
                this.stateHandler.ChangeState(EnvironmentStates.Default);
            };

            this.closeDialogueSignal.Listen(onDialogueFinished);
        }

        /// <summary>
        /// Removes the quest object fetched for this id, then adds the quest again by id.
        /// </summary>
        private void FinishQuest()
        {
            this.questSystem.RemoveQuest(this.questSystem.GetQuest(this.questId));
            this.questSystem.AddQuest(this.questId);
        }

        /// <summary>
        /// Shows the dialogue for any quest added while this state is active, with argument 0.
        /// </summary>
        private void OnQuestAdded(string id, global::Dreamscapes.Quest.Quest quest)
        {
            this.dialogueUiController.ShowDialogue(id, 0);
        }
    }
}
