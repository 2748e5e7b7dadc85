// Ends a level that reached its goals: the success message, the sugar rush (BonusBombSystem), then ON_WIN.
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using Zenject;

public class WinSystem
{
    [Inject] private GameController _gameController;
    [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject] private LevelData _levelData;
    [Inject] private CoroutineManager _coroutineManager;
    [Inject] private SugarRushBeginSignal sugarRushBeginSignal;
    [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject] private BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;
    [Inject] private EndPlaySignal endPlaySignal;
    [Inject] private PlayerStateDataMutator playerStateDataMutator;
    [Inject] private GameConfigGetter gameConfigGetter;
    [Inject] private PeriodicChallengeSystem periodicChallengeSystem;
    [Inject] private PeriodicChallengeSignal.PeriodicChallengeClaimRewardSignal periodicChallengeClaimRewardSignal;
    [Inject] private PeriodicChallengeSignal.PeriodicChallengeFinishedSignal periodicChallengeFinishedSignal;

    // Seconds the success message stays before the sugar rush starts, if nothing moved the game on earlier.
    public float successMessageDuration = 2f;

    /// <summary>All goals are complete.</summary>
    public void OnSuccess()
    {
        if (bookKeepingMatchThreeData.Win)
        {
            return;
        }

        bookKeepingMatchThreeData.Win = true;
        _gameController.ChangeGameState(GameState.ON_SUCCESS);

        if (_levelData.HasSugarRush)
        {
            sugarRushBeginSignal.Fire();
        }
        _coroutineManager.StartDelayCoroutine(AfterSuccessMessage, successMessageDuration);
    }

    private void AfterSuccessMessage()
    {
        if (_gameController.currentGameState != GameState.ON_SUCCESS)
        {
            return;
        }

        if (_levelData.HasSugarRush)
        {
            _gameController.ChangeGameState(GameState.ON_FINISHING);
        }
        else
        {
            OnWin();
        }
    }

    /// <summary>The sugar rush is over (or skipped): the level is won.</summary>
    public void OnWin()
    {
        if (_gameController.currentGameState == GameState.ON_WIN)
        {
            return;
        }
        playerLevelProgressSystem.AddLevel(bookKeepingMatchThreeLoadData.currentStateId, 1);   // the next level is unlocked
        // The winnings, credited before the result shows the header going from coinBegin to the player's coins.
        playerStateDataMutator.AddCoin(bookKeepingMatchThreeData.collectedCoin.Value);
        playerStateDataMutator.AddStar((_levelData.IsHardLevel ? gameConfigGetter.GameConfig_Gameplay_GetStarPerHardLevel() : gameConfigGetter.GameConfig_Gameplay_GetStarPerNormalLevel()).Value);
        if (!bookKeepingMatchThreeLoadData.IsCurrentStateNormalLevel)
            OnWinPeriodicChallenge(bookKeepingMatchThreeLoadData.currentStateId);
        _gameController.ChangeGameState(GameState.ON_WIN);
        endPlaySignal.Fire(EndPlaySignal.EndPlaySource.WIN);   // saved as the last cleared level
    }

    // An event level won: its milestone reward, and once its last level is won the challenge is finished (the home shows it).
    private void OnWinPeriodicChallenge(string challengeId)
    {
        if (periodicChallengeSystem.ClaimRewardLevel(challengeId, _levelData))
            periodicChallengeClaimRewardSignal.Fire();

        if (playerLevelProgressSystem.IsLeveMax(challengeId))
        {
            periodicChallengeSystem.lastWinPeriodicChallengeData.Value = periodicChallengeSystem.CurrentPeriodicChallengeData;
            periodicChallengeFinishedSignal.Fire(challengeId);
        }
    }
}
