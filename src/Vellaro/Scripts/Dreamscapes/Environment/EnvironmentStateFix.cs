/*
 * Runs the fix step of a quest. It marks the quest's scene decorations as active and moves the
 * camera to them. A coroutine then hides the main canvas, applies and saves the decoration choice,
 * plays particles and reports the change. Next it shows the area-restored screen if the quest
 * restores an area, then the quest's closing dialogue, and finally returns to the Default
 * environment state on the main menu. While the state is active, it also queues the dialogue of
 * any quest the quest system reports as added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dreamscapes;
using Dreamscapes.Quest;
using Dreamscapes.UI;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentStateFix : EnvironmentState
    {
        private readonly DecorationsManager decorationsManager;
        private readonly NewCinematicsController cinematicsController;
        private readonly ParticlesController particlesController;
        private readonly AsyncProcessor asyncProcessor;
        private readonly string questId;

        [Inject] private Fentaza.Dreamscapes.UI.UIEvent uiEvent;
        [Inject] private Fentaza.Dreamscapes.UI.UIModel uiModel;

        [Inject] private QuestDatabase questDatabase;
        [Inject] private DecorationUtils decorationUtils;

        [Inject] private BookKeepingQuestData questData;
        [Inject] private DialogueUIController dialogueUiController;
        [Inject] private CloseDialogueSignal closeDialogueSignal;
        [Inject] private QuestSystem questSystem;
        [Inject] private BookKeepingDecorationData decorationData;
        [Inject] private BookKeepingUiData uiData;

        [Inject] private EnvironmentSignal.ChangeDecorationSignal changeDecorationSignal;
        [Inject] private EnvironmentSignal.DecorateStateBeginSignal onBeginSignal;
        [Inject] private EnvironmentSignal.DecorateStateFinishSignal onFinishSignal;
        [Inject] private ChangeStateSignal uiChangeStateSignal;
        [Inject] private PlayerDataManager playerDataManager;
        [Inject] private PlayerDecorationDataMutator playerDecorationDataMutator;

        /// <summary>
        /// Filled in Activate; every later step reads this array, so Activate must run first.
        /// </summary>
        private DecorationObject[] decorationObjects;
        /// <summary>
        /// Starts at 0 and is not changed in this class, so every object gets selection 0, and 0 is
        /// what is saved and recorded.
        /// </summary>
        private int decorationIndex = 0;
        /// <summary>
        /// Seconds the coroutine waits after starting particles before it moves on.
        /// </summary>
        private float particleDelay = 2f;

        public EnvironmentStateFix(
            EnvironmentStateHandler stateHandler,
            DecorationsManager decorationsManager,
            NewCinematicsController cinematicsController,
            ParticlesController particlesController,
            AsyncProcessor asyncProcessor,
            string questId = "")
            : base(stateHandler)
        {
            this.decorationsManager = decorationsManager;
            this.cinematicsController = cinematicsController;
            this.particlesController = particlesController;
            this.asyncProcessor = asyncProcessor;
            this.questId = questId;
        }

        /// <summary>
        /// Looked up again on each access rather than cached.
        /// </summary>
        private QuestModel CurrentQuestModel => decorationsManager.GetQuestModelById(questId);

        public override void Activate()
        {
            uiData.IsBackButtonEnabled = false;
            
            // The begin and finish signals fire in Activate and Deactivate, so they pair once per
            // activation.
            onBeginSignal.Fire(questId);
            
            decorationObjects = decorationsManager.GetSceneObjectsByQuestId(questId);
            decorationUtils.SetDecorationObjectsActiveQuest(decorationObjects, questId);
            ActivateCinematics();

            // Quests added while this state is active get their dialogue queued, including any
            // from FinishQuest's AddQuest if that call raises the event.
            questSystem.onQuestAdded += OnQuestAdded;
        }

        public override void Deactivate()
        {
            uiData.IsBackButtonEnabled = true;
            
            onFinishSignal.Fire(questId);
            questSystem.onQuestAdded -= OnQuestAdded;
        }

        private void ActivateCinematics()
        {
            Transform cinematicsTarget = null;

            // A quest can override the camera target with a fixed position; otherwise the target
            // is built from the decoration objects.
            if (CurrentQuestModel.IsOverrideCameraTarget)
            {
                cinematicsTarget = decorationUtils.CreateCinematicsTarget(CurrentQuestModel.CameraTargetPosition);
            }
            else
            {
                cinematicsTarget = decorationUtils.CreateCinematicsTarget(decorationObjects);
            }

            // The camera move takes 1 second, and the fix coroutine starts only in its completion
            // callback, run through asyncProcessor.
            cinematicsController.MoveCameraTo(
                cinematicsTarget
                , 1f
                , () =>
                {
                    asyncProcessor.StartCoroutine(CoFix());
                });
        }

        private IEnumerator CoFix()
        {
            // The canvas stays hidden for the 0.5 s pause plus particleDelay, and it comes back
            // only after OnCoFixDone has started the next UI step.
            uiEvent.TriggerSetMainCanvasVsibility(false);

            yield return new WaitForSeconds(0.5f);

            // Fix, particles and the change report all happen in the same frame after the short
            // pause.
            Fix();
            PlayParticles();
            
            FireChangeDecorationData();

            yield return new WaitForSeconds(particleDelay);

            OnCoFixDone();
            uiEvent.TriggerSetMainCanvasVsibility(true);
        }

        private void OnCoFixDone()
        {
            if(CurrentQuestModel.IsAreaRestored)
            {
                ShowAreaRestored();
            }
            else
            {
                ShowCurrentQuestDialogue();
            }
        }

        private void ShowAreaRestored()
        {
            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_AreaRestored);
            uiData.IsBackButtonEnabled = true;

            // Two listeners work here. This one disables the back button when the area-restored
            // screen is popped, and the hide handler below moves on to the dialogue once that
            // screen has finished hiding.
            Action<EnumButtonBehavior, EnumState> onChangeStateSignal = null;
            onChangeStateSignal = (EnumButtonBehavior enumButtonBehaviour, EnumState enumState) =>
            {
                if (enumButtonBehaviour == EnumButtonBehavior.PopState)
                {
                    if (uiModel.prevState.Name == EnumState.MainMenu_AreaRestored)
                    {
                        uiChangeStateSignal.Unlisten(onChangeStateSignal);
                        uiData.IsBackButtonEnabled = false;
                    }
                }
            };

            UIEventHandler.OnUiTransitionEvent onUiTransitionHideHandler = null;
            onUiTransitionHideHandler = (hiddenState) =>
            {
                Debug.Log("Hidden State: " + hiddenState.Name);
                if (hiddenState.Name == EnumState.MainMenu_AreaRestored)
                {
                    UIEventHandler.OnUiHideFinishedEvent -= onUiTransitionHideHandler;
                    ShowCurrentQuestDialogue();
                }
            };
            UIEventHandler.OnUiHideFinishedEvent += onUiTransitionHideHandler;
            uiChangeStateSignal.Listen(onChangeStateSignal);
        }

        void Fix()
        {
            for (int i = 0; i < decorationObjects.Length; i++)
            {
                DecorationObject decorationObject = decorationObjects[i];
                // Every decoration object of the quest gets the same index, which is then saved
                // once for the quest.
                decorationObject.SetSelectedIndex(decorationIndex);
            }

            playerDecorationDataMutator.SaveDecorationIndex(questId, decorationIndex);
        }

        void PlayParticles()
        {
            particlesController.PlayPresetParticles(decorationObjects);
            particlesController.PlaySceneParticles(questId);
        }

        void FireChangeDecorationData()
        {
            string environmentId = "Undefined";
            // With no decoration objects the id stays "Undefined". Otherwise it is the file name
            // of the first entry in the main group of the first object's active quest model.
            if (decorationObjects.Length > 0)
            {
                environmentId = questDatabase.GetQuestModel(decorationObjects[0].ActiveQuestState.QuestId).GetMainGroup().Value[0].FileName;
            }
            
            decorationData.changeDecorationData = new ChangeDecorationData();
            decorationData.changeDecorationData.environmentId = environmentId;
            decorationData.changeDecorationData.questId = questId;
            decorationData.changeDecorationData.goal = CurrentQuestModel.Goal;
            // The picked index and coin cost are recorded as 0.
            decorationData.changeDecorationData.pickedDecorationIndex = 0;
            decorationData.changeDecorationData.coinUsed = 0;
            changeDecorationSignal.Fire();
        }

        void FinishQuest()
        {
            // Records the decoration choice on the finished-quest data, then removes the quest and
            // adds it again by id.
            questData.finishedQuest.Decoration = decorationIndex;
            questSystem.RemoveQuest(questSystem.GetQuest(questId));
            questSystem.AddQuest(questId);
        }

        void ShowCurrentQuestDialogue()
        {
            uiData.IsBackButtonEnabled = true;
            
            // This dialogue is queued before FinishQuest runs, so any dialogue queued by
            // OnQuestAdded during that call comes after it.
            dialogueUiController.ShowDialogue(questId, 1);
            FinishQuest();

            Action<string, bool> onDialogueFinished = null;
            // The first dialogue to close ends the state, whichever dialogue it is.
            onDialogueFinished = (a, b) =>
            {
                uiData.IsBackButtonEnabled = false;
                
                closeDialogueSignal.Unlisten(onDialogueFinished);
                FinishState();
            };
            closeDialogueSignal.Listen(onDialogueFinished);
        }
        
        void OnQuestAdded(string questId, global::Dreamscapes.Quest.Quest quest)
        {
            dialogueUiController.ShowDialogue(questId, 0);
        }

        void FinishState()
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Finish State");
            }
            
            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu);
            // FinishState is reached only from the dialogue close listener above.
            stateHandler.ChangeState(EnvironmentStates.Default);
        }
    }
}
