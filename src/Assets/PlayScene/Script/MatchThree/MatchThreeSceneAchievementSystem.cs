// Reports a won level to the platform's achievement service when one is bound; without a service nothing is reported.
using System;
using Fentaza.Leaderboard;
using UnityEngine;
using Zenject;

public class MatchThreeSceneAchievementSystem : IInitializable, IDisposable
{
    public const string LevelsWonAchievementId = "levels_won";

    [Inject] private GameStateSignal _gameStateAfterSignal;
    /// <summary>
    /// Optional injection: when no service is bound, this stays null and wins are ignored.
    /// </summary>
    [InjectOptional] private ILeaderboardService _leaderboardService;

    private bool reported;

    public void Initialize()
    {
        _gameStateAfterSignal.Listen(HandleGameStateChanged);
    }

    public void Dispose()
    {
        _gameStateAfterSignal.Unlisten(HandleGameStateChanged);
    }

    private void HandleGameStateChanged(GameState newGameState)
    {
        // reported is set only when a service exists, so at most one report is made per instance.
        if (newGameState != GameState.ON_WIN || reported || _leaderboardService == null)
            return;
        reported = true;
        // Adds one step to the achievement. On failure, the callback only logs. Nothing is retried
        // and reported stays true.
        _leaderboardService.IncrementalAchievement(LevelsWonAchievementId, 1, success =>
        {
            if (!success)
                Debug.Log("[Achievement] " + LevelsWonAchievementId + " not reported");
        });
    }
}
