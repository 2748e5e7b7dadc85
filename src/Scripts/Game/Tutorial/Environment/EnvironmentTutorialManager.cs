/*
 * Runs environment tutorial sequences loaded from Resources: AssignSequence queues a sequence's
 * steps, NextTutorial dequeues one, runs its start actions and shows it on the view, and
 * TriggerStep, called with a step name, runs that step's finish actions and then advances or
 * finishes. IsAnyTutorialPlaying blocks a second sequence until FinishSequence clears it. On
 * Start, the player's level picks which sequence, if any, begins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.Tutorial;
using UnityEngine;
using Zenject;
using static Fentaza.Dreamscapes.AnalyticsConst;
using Fentaza.Dreamscapes.GlobalSignal;
// using static Fentaza.Dreamscapes.UI.WindowStack;
using AdvancedInspector;

namespace Fentaza.Dreamscapes.Tutorial
{
    public class EnvironmentTutorialManager : TutorialManager
    {
        [Inject]
        private EnvironmentTutorialView view;

        [Inject]
        private CloseDialogueSignal closeDialogueSignal;

        [Inspect, ReadOnly]
        private TutorialSequenceData sequenceData;

        /// <summary>
        /// Stays null until a sequence is assigned; TriggerStep ignores every call while it is
        /// null.
        /// </summary>
        private Queue<TutorialData> tutorialStepsQueue;

        /// <summary>
        /// The step shown now; it is null after AssignSequence with isImmediate false, until the
        /// first TriggerStep.
        /// </summary>
        private TutorialData currentStep;

        private bool isInit;

        [InjectOptional]
        private LevelGoalModel levelGoalModel;

        [Inject]
        private Zenject.ZenjectSceneLoader sceneLoader;

        [Inject]
        private GlobalSignal.TutorialFinishedSignal tutorialFinishedSignal;

        [Inject]
        private GlobalSignal.PlayerPlayMatchThreeSignal playMatchThreeSignal;

        [Inject]
        private PlayerStateData playerStateData;

        [Inject]
        private PlayerTutorialData playerTutorialData;

        [Inject]
        private PlayerTutorialDataMutator playerTutorialDataMutator;

        [Inject]
        private PlayerLevelProgressSystem playerLevelProgressSystem;

		[Inject]
		private BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;

        #region Public Functions

        /// <summary>
        /// A name other than the current step's only calls onFail; with no current step, any id is
        /// accepted and the first queued step is shown. When the last step is triggered the
        /// sequence finishes, and the analytics signal fires only if the sequence name has an entry
        /// in the translation dictionary. onSuccess runs after advancing or finishing.
        /// </summary>
        public override void TriggerStep(string id, Action onSuccess = null, Action onFail = null)
        {
            if (tutorialStepsQueue == null)
            {
                return;
            }

            if (currentStep != null && currentStep.name != id)
            {
                if (onFail != null)
                {
                    onFail();
                }
                return;
            }

            var data = currentStep as EnvironmentTutorialData;
            if (data != null)
            {
                data.OnFinishActions.Invoke();
            }

            if (tutorialStepsQueue.Count > 0)
            {
                NextTutorial();
            }
            else
            {
                FinishSequence(sequenceData.name);            
                if (AnalyticsConst.TranslateString.EnvironmentTutorialDictionary.ContainsKey(sequenceData.name))
                {
                    var translatedDataName = AnalyticsConst.TranslateString.EnvironmentTutorialDictionary[sequenceData.name];
                    tutorialFinishedSignal.Fire(translatedDataName, AnalyticsConst.TutorialResult.YES);
                }
            }

            if (onSuccess != null)
            {
                onSuccess();
            }
        }

        public override bool IsTutorialDone(string key)
        {
            return playerTutorialData.tutorialDoneKeys.Contains(key);
        }


        /// <summary>
        /// Loads the asset at a path that repeats the key, for example ScriptableObject/Tutorial
        /// Data/Environment/ENVIRONMENT_DECORATE_1/ENVIRONMENT_DECORATE_1, copies its steps into a
        /// new queue in list order and marks a tutorial as playing; with isImmediate false, the
        /// first step waits for TriggerStep.
        /// </summary>
        public override void AssignSequence(string key, bool isImmediate = true)
        {
            if (IsAnyTutorialPlaying)
            {
                Debug.LogWarning("Another tutorial is already running.");
                return;
            }

            sequenceData = Resources.Load<TutorialSequenceData>("ScriptableObject/Tutorial Data/Environment/" + key + "/" + key);
            var steps = sequenceData.tutorialDataList;
            tutorialStepsQueue = new Queue<TutorialData>();
            var count = steps.Count;

            for (var i = 0; i < count; i++)
            {
                tutorialStepsQueue.Enqueue(steps[i]);
            }

            IsAnyTutorialPlaying = true;

            if (isImmediate)
            {
                NextTutorial();
            }

        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Clears the player's tutorial data for the key through the mutator, hides the view and
        /// lets AssignSequence start another sequence.
        /// </summary>
        public override void FinishSequence(string key)
        {
            playerTutorialDataMutator.ClearTutorialEnvironment(key);
            view.Hide();
            IsAnyTutorialPlaying = false;
        }

        #endregion

        #region Unity Messages

        private void Start()
        {
            Initialize();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Level 2 starts ENVIRONMENT_DECORATE_1 and level 3 starts ENVIRONMENT_REDECORATE_1, each
        /// only if it is not already done; other levels start nothing. isInit is set either way.
        /// </summary>
        private void Initialize()
        {
            // The first dialogue's way into level 1 is EnvironmentStateFirstInit's: one path, not two.
            // closeDialogueSignal.Listen(OnDialogueClosed);

            if (playerLevelProgressSystem.GetLevelValue() == 2)
            {
                if (!IsTutorialDone("ENVIRONMENT_DECORATE_1"))
                {
                    AssignSequence("ENVIRONMENT_DECORATE_1", true);
                }
            }
            else if (playerLevelProgressSystem.GetLevelValue() == 3)
            {
                if (!IsTutorialDone("ENVIRONMENT_REDECORATE_1"))
                {
                    AssignSequence("ENVIRONMENT_REDECORATE_1", true);
                }
            }

            isInit = true;
        }

        private void OnDestroy()
        {
            closeDialogueSignal.Unlisten(OnDialogueClosed);
        }

        /// <summary>
        /// Dequeue on an empty Queue throws, so TriggerStep checks Count before it calls this.
        /// </summary>
        private void NextTutorial()
        {
            currentStep = tutorialStepsQueue.Dequeue();
            SetTutorial(currentStep);
            view.Show();
        }

        private void SetTutorial(TutorialData tutorialData)
        {
            var data = tutorialData as EnvironmentTutorialData;
            if (data != null)
            {
                data.OnStartActions.Invoke();
            }

            view.SetView(tutorialData);
        }

        /// <summary>
        /// For dialogue ids that start with A01-D01-01, it stores a loadout built from the level
        /// goal, fires the match-three play signal with that goal's content and loads the loading
        /// screen toward match-three; Initialize must have run first.
        /// </summary>
        private void OnDialogueClosed(string dialogueId, bool skipped)
        {
            if (!isInit)
            {
                Debug.LogWarning("EnvironmentTutorialManager has not been Initialized");
                return;
            }

            if (dialogueId.StartsWith("A01-D01-01"))
            {
				bookKeepingMatchThreeLoadData.currentLoadoutData = new LoadoutData(levelGoalModel, false);
                playMatchThreeSignal.Fire(levelGoalModel.levelContentData, null, string.Empty);
                SceneLoaderWrapper.LoadLoadingScreenToMatchThree(sceneLoader);
            }
        }
        #endregion
    }
}
