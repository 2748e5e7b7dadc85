// Decides which home-scene tutorial belongs to the player's level and starts it on the scene's tutorial manager, also when a signal asks for a sequence or step.
using System;
using System.Linq;
using Fentaza.Dreamscapes.Tutorial;
using Zenject;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Trigger signals are listened to from Initialize until Dispose, but nothing starts until
    /// Activate sets isActive.
    /// </summary>
    public class EnvironmentTutorialController : IInitializable, IDisposable
    {
        [Serializable]
        public class DataSettings
        {
            /// <summary>
            /// An empty array by default, so a lookup finds nothing instead of failing when no
            /// sequences are assigned.
            /// </summary>
            public EnvironmentTutorialSequenceData[] tutorialSequences = new EnvironmentTutorialSequenceData[0];
        }

        [Serializable]
        public class SceneSettings
        {
            public TutorialManager tutorialManager;
        }

        [Inject] private PlayerTutorialDataMutator playerTutorialDataMutator;
        [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
        /// <summary>
        /// Both signals are optional; when neither is bound, only TriggerAutoStartTutorial can
        /// start a sequence.
        /// </summary>
        [InjectOptional] private EnvironmentTutorialSignals.SignalOnTriggerSequence signalOnTriggerSequence;
        [InjectOptional] private EnvironmentTutorialSignals.SignalTriggerTutorialStep signalTriggerTutorialStep;

        private readonly DataSettings dataSettings;
        private readonly SceneSettings sceneSettings;
        private bool isActive;

        /// <summary>
        /// Settings come in through the constructor; if sceneSettings or its manager is null, every
        /// trigger is ignored.
        /// </summary>
        public EnvironmentTutorialController(DataSettings dataSettings, SceneSettings sceneSettings)
        {
            this.dataSettings = dataSettings;
            this.sceneSettings = sceneSettings;
        }

        public void Initialize()
        {
            if (signalOnTriggerSequence != null) signalOnTriggerSequence.Listen(HandleTriggerSequence);
            if (signalTriggerTutorialStep != null) signalTriggerTutorialStep.Listen(HandleTriggerStep);
        }

        public void Dispose()
        {
            if (signalOnTriggerSequence != null) signalOnTriggerSequence.Unlisten(HandleTriggerSequence);
            if (signalTriggerTutorialStep != null) signalTriggerTutorialStep.Unlisten(HandleTriggerStep);
        }

        // Signals only start tutorials once the home UI has activated the controller.
        public void Activate()
        {
            isActive = true;
        }

        public bool HasUndoneTutorial(int level)
        {
            // True when some sequence tied to exactly this level is still unfinished.
            return GetTutorialSequence(level) != null;
        }

        // The first sequence of this level that the player has not finished.
        public EnvironmentTutorialSequenceData GetTutorialSequence(int level)
        {
            if (dataSettings == null || dataSettings.tutorialSequences == null) return null;
            // Array order decides which sequence wins when a level has several unfinished ones;
            // null entries are skipped, and doneness comes from the player's tutorial data.
            return dataSettings.tutorialSequences.FirstOrDefault(s =>
                s != null && s.LevelRequirement == level && !playerTutorialDataMutator.IsTutorialDone(s.Id));
        }

        public void TriggerAutoStartTutorial()
        {
            // Only the player's current level is checked, so an unfinished sequence for an earlier
            // level is not started here.
            EnvironmentTutorialSequenceData sequence = GetTutorialSequence(playerLevelProgressSystem.GetLevelValue());
            if (sequence != null)
            {
                HandleTriggerSequence(sequence.Id);
            }
        }

        private void HandleTriggerSequence(string sequenceId)
        {
            TutorialManager manager = sceneSettings != null ? sceneSettings.tutorialManager : null;
            if (!isActive || manager == null || string.IsNullOrEmpty(sequenceId)) return;
            // A playing tutorial is never interrupted and a sequence the manager marks done is not
            // replayed; a blocked request is dropped, not queued.
            if (manager.IsTutorialDone(sequenceId) || manager.IsAnyTutorialPlaying) return;
            manager.AssignSequence(sequenceId);
        }

        private void HandleTriggerStep(string stepId)
        {
            TutorialManager manager = sceneSettings != null ? sceneSettings.tutorialManager : null;
            if (!isActive || manager == null) return;
            // Unlike a sequence, a step is passed on without checking its id or whether a tutorial
            // is already playing.
            manager.TriggerStep(stepId);
        }
    }
}
