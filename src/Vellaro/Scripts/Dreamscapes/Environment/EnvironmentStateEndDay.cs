/*
 * Runs the end-of-day sequence as an environment state. It shows the current quest's dialogue,
 * fades out, and shows the day-complete screen with the rewards for the current area progress and
 * day index. Once the UI moves to the new-day screen and that screen finishes hiding, it fades
 * back in and runs the finishing steps. Those steps claim rewards, fire analytics, maybe unlock an
 * area, recenter the camera, re-add the quest and show active quest dialogues. Each stage starts
 * only from a transition callback or a self-removing signal handler, so the order depends on those
 * events firing.
 */
using System.Linq;
using System;
using Dreamscapes;
using Dreamscapes.Quest;
using Dreamscapes.UI;
using Vellaro.Extension;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = UnityEngine.Debug;

namespace Fentaza.Dreamscapes.Environment
{
    /// <summary>
    /// One instance covers a single end-of-day pass for the quest id given at construction; the
    /// injected fields must be filled before Activate runs.
    /// </summary>
    public class EnvironmentStateEndDay : EnvironmentState
    {
        private readonly EndDayRewardDataContainer endDayRewardDataContainer;
        private readonly NewTransitionsController transitionsController;
        private readonly AreaLockController areaLockController;
        private readonly AreasManager areasManager;
        /// <summary>
        /// Besides naming the dialogue and quest, this id is parsed in SendAnalytics: the text
        /// before the first '-' has its "A" removed and is read as an int, e.g. "A3-5" gives 3.
        /// </summary>
        private readonly string questId;

        [Inject] private QuestSystem questSystem;
        [Inject] private Fentaza.Dreamscapes.UI.UIEvent uiEvent;
        [Inject] private ChangeStateSignal uiChangeStateSignal;
        [Inject] private GlobalSignal.TutorialStartSignal tutorialStartSignal;
        [Inject] private GlobalSignal.TutorialFinishedSignal tutorialFinishedSignal;
        [Inject] private EnvironmentSignal.RewardDaySignal rewardDaySignal;

        [Inject] private CloseDialogueSignal closeDialogueSignal;

        [Inject] private DialogueUIController dialogueUiController;

        [Inject] private PlayerStateData playerStateData;
        [Inject] private PlayerStateDataMutator playerStateDataMutator;
        [Inject] private PlayerBoosterDataMutator playerBoosterDataMutator;
        [Inject] private PlayerQuestData playerQuestData;
        [Inject] private PlayerMovementController playerMovementController;

        [Inject] private AsyncProcessor asyncProcessor;
        [Inject] private DiContainer container;
        [Inject] private RewardSpriteData rewardSpriteData;
        [Inject] private BookKeepingRewardData bookKeepingRewardData;
        [Inject] private BookKeepingUiData uiData;
        [Inject] private BookKeepingAnalyticsData bookKeepingAnalyticsData;

        [Inject] private RewardClaimerSystem rewardClaimerSystem;

        public EnvironmentStateEndDay(
            EnvironmentStateHandler stateHandler,
            EndDayRewardDataContainer endDayRewardDataContainer,
            NewTransitionsController transitionsController,
            AreaLockController areaLockController,
            AreasManager areasManager,
            string questId = "")
            : base(stateHandler)
        {
            this.endDayRewardDataContainer = endDayRewardDataContainer;
            this.transitionsController = transitionsController;
            this.areaLockController = areaLockController;
            this.areasManager = areasManager;
            this.questId = questId;
        }

        public override void Activate()
        {
            // ShowThisQuestDialogue sets the flag back to true straight away, so this false lasts
            // only until that call.
            uiData.IsBackButtonEnabled = false;
            ShowThisQuestDialogue();
        }

        public override void Deactivate()
        {
            uiData.IsBackButtonEnabled = true;
        }

        private void ShowThisQuestDialogue()
        {
            uiData.IsBackButtonEnabled = true;
            dialogueUiController.ShowDialogue(questId, 1);

            // The handler starts as null so the lambda can refer to itself when it unsubscribes.
            Action<string, bool> onDialogueFinished = null;
            onDialogueFinished = (a, b) =>
            {
                // Unsubscribing first means a later dialogue close cannot start a second fade-out.
                closeDialogueSignal.Unlisten(onDialogueFinished);

                uiData.IsBackButtonEnabled = false;
                
                FadeOut();
            };
            closeDialogueSignal.Listen(onDialogueFinished);
        }

        private void FadeOut()
        {
            // The UI goes to the Empty state before the exit transition; ShowDayComplete runs only
            // when that transition calls back.
            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Empty);
            transitionsController.Exit(ShowDayComplete);
        }

        private void ShowDayComplete()
        {
            uiData.IsBackButtonEnabled = true;
            
            // The same reward lookup runs again in ClaimRewards and SendAnalytics, so all three
            // see the same list only while area progress and day index stay unchanged between
            // them.
            var rewardList = endDayRewardDataContainer.GetEndDayReward(
                (int)playerStateData.currentAreaProgress.Value,
                questSystem.CurrentDayIndex).Cast<IRewardData>().ToList();

            bookKeepingRewardData.SetDayCompleteRewardViewData(rewardSpriteData.ConvertRewardsToRewardViewDatas(rewardList));

            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_DayComplete);

            Action<EnumButtonBehavior, EnumState> onChangeStateSignal = null;
            // Other state changes are ignored and the handler stays subscribed until it sees
            // GoToState with MainMenu_NewDay.
            onChangeStateSignal = (EnumButtonBehavior enumButtonBehaviour, EnumState enumState) =>
            {
                if (enumButtonBehaviour == EnumButtonBehavior.GoToState &&
                    enumState == EnumState.MainMenu_NewDay)
                {
                    uiChangeStateSignal.Unlisten(onChangeStateSignal);
                    HandleNewDay();
                }
            };
            uiChangeStateSignal.Listen(onChangeStateSignal);
        }

        private void HandleNewDay()
        {
            uiData.IsBackButtonEnabled = false;
            UIEventHandler.OnUiTransitionEvent onUiTransitionHideHandler = null;
            // UIEventHandler.OnUiHideFinishedEvent is a static event, so this handler receives
            // every hide in the UI. It turns the back button on when the day-complete screen
            // hides. It fades in and unsubscribes only when the new-day screen hides.
            onUiTransitionHideHandler = (hiddenState) =>
            {
                if (hiddenState.Name == EnumState.MainMenu_DayComplete)
                {
                    uiData.IsBackButtonEnabled = true;
                }
                
                if (hiddenState.Name == EnumState.MainMenu_NewDay)
                {
                    UIEventHandler.OnUiHideFinishedEvent -= onUiTransitionHideHandler;
                    FadeIn();
                }
            };
            UIEventHandler.OnUiHideFinishedEvent += onUiTransitionHideHandler;
        }
        
        private void FadeIn() {
            // FinishState runs once the enter transition reports it has finished.
            transitionsController.Enter(FinishState);
        }

        private void FinishState()
        {
            // Rewards and analytics come before CheckAreaUnlock because that step can add one to
            // currentAreaProgress. If it ran first, both would read the next area's rewards
            // instead of the ones shown on the day-complete screen.
            ClaimRewards();
            SendAnalytics();
            CheckAreaUnlock();
            ResetCameraToPlayer();
            FinishQuest();
            ShowNextQuestDialogue();
        }

        private void ClaimRewards()
         {
             // The booster source is set before claiming, so the boosters from this claim are
             // tagged as coming from a completed day.
             bookKeepingAnalyticsData.boosterFrom = AnalyticsConst.BoosterFrom.COMPLETE_DAY;
             var rewards = endDayRewardDataContainer.GetEndDayReward(
                 (int)playerStateData.currentAreaProgress.Value,
                 questSystem.CurrentDayIndex);
             
             rewardClaimerSystem.ClaimRewardList(rewards, null);
         }

        private void CheckAreaUnlock()
        {
            // The check runs only while a later area exists. For example, with 4 areas and last
            // unlocked index 2, 2 < 3 passes; at index 3 it is skipped.
            if (areaLockController.LastUnlockedAreaIndex < areasManager.Areas.Count - 1)
            {
                ObscuredString previousQuestId = playerQuestData.previousQuestId.Value;
                global::Dreamscapes.Quest.Quest previousQuest = questSystem.GetQuest((string) previousQuestId);
                // When the previous quest restored its area, progress rises by one and that new
                // progress is unlocked. For example, progress 2 becomes 3 and UnlockArea(3, true,
                // true) is called.
                if (previousQuest.IsAreaRestored)
                {
                    playerStateDataMutator.AddAreaProgress(1);
                    areaLockController.UnlockArea((int)playerStateData.currentAreaProgress.Value, true, true);
                }
            }
        }

        private void ResetCameraToPlayer()
        {
            Vector3 playerPos = playerMovementController.transform.position;
            // Only x and y follow the player; the camera keeps its own z. The orthographic size is
            // set back to 5.
            Camera.main.transform.position = playerPos.WithZ(Camera.main.transform.position.z);
            Camera.main.orthographicSize = 5f;
        }

        private void SendAnalytics()
        {
            int areaIndex = int.Parse(questId.Split('-')[0].Replace("A", string.Empty));
            // For area 1 only, the tutorial start and finish signals fire together for the
            // COMPLETE_DAY step.
            if (areaIndex == 1)
            {
                tutorialStartSignal.Fire("COMPLETE_DAY");
                tutorialFinishedSignal.Fire("COMPLETE_DAY", AnalyticsConst.TutorialResult.YES);
            }
            
            var rewardDataList = endDayRewardDataContainer.GetEndDayReward(
                (int)playerStateData.currentAreaProgress.Value,
                questSystem.CurrentDayIndex);
            
            var rewardDayData = new RewardDayData(rewardDataList);
            
            rewardDaySignal.Fire(rewardDayData);
        }

        private void FinishQuest()
        {
            // Removing and re-adding the same id happens before ShowNextQuestDialogue, so the
            // active-quest list it reads already reflects the re-add.
            questSystem.RemoveQuest(questId);
            questSystem.AddQuest(questId);
        }

        private void ShowNextQuestDialogue()
        {
            uiData.IsBackButtonEnabled = true;
            var activeQuests = questSystem.GetAllActiveQuests();
            if (activeQuests.Count > 0)
            {
                var dialogueIds = activeQuests.Select(x => x.DialogueId).ToList();
                // Every active quest's dialogue is shown. The single listener below unsubscribes
                // on the first close signal it receives, then returns to the Default state and the
                // main menu.
                for (int i = 0; i < dialogueIds.Count; i++)
                {
                    dialogueUiController.ShowDialogue(dialogueIds[i], 0);
                }

                Action<string, bool> onDialogueFinished = null;
                onDialogueFinished = (a, b) =>
                {
                    closeDialogueSignal.Unlisten(onDialogueFinished);

                    uiData.IsBackButtonEnabled = false;

                    stateHandler.ChangeState(EnvironmentStates.Default);
                    uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu);
                };
                closeDialogueSignal.Listen(onDialogueFinished);
            }
            else
            {
                // With no active quests, the Default state and main menu are set right away.
                // progressMaxReason is set to QUEST before the switch to MainMenu_ComingSoon.
                uiData.IsBackButtonEnabled = false;
                
                stateHandler.ChangeState(EnvironmentStates.Default);
                
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu);
                uiData.progressMaxReason.Value = ProgressMaxReason.QUEST;
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_ComingSoon);
            }
        }
    }
}
