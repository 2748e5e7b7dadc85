// Reports each finished quest as a step of the "quests finished" achievement when an achievement service is bound.
using System;
using Fentaza.Leaderboard;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentSceneAchievementSystems : IInitializable, IDisposable
    {
        /// <summary>
        /// The id passed to the service for every report.
        /// </summary>
        public const string QuestsFinishedAchievementId = "quests_finished";

        [Inject] private GlobalSignal.QuestFinishedSignal questFinishedSignal;
        [InjectOptional] private ILeaderboardService leaderboardService;

        /// <summary>
        /// Initialize and Dispose subscribe and remove the same handler, so each quest finished
        /// between the two calls reports once.
        /// </summary>
        public void Initialize()
        {
            questFinishedSignal.Listen(HandleQuestFinished);
        }

        public void Dispose()
        {
            questFinishedSignal.Unlisten(HandleQuestFinished);
        }

        private void HandleQuestFinished()
        {
            // Without a bound service, the quest is simply not reported.
            if (leaderboardService == null) return;
            // Each finished quest adds one step. A failed report is only logged, not retried or
            // queued.
            leaderboardService.IncrementalAchievement(QuestsFinishedAchievementId, 1, success =>
            {
                if (!success)
                    Debug.Log("[Achievement] " + QuestsFinishedAchievementId + " not reported");
            });
        }
    }
}
