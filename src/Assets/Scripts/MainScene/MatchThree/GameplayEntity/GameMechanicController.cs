/*
 * Decides what happens after the board settles, through a priority chain in CheckGoal. A win comes
 * first if all goals are complete and no win is recorded yet. Next comes a loss if the game rule
 * says so, then a reshuffle if no solution exists. Otherwise the game is started, or the turn is
 * ended and control goes back to the player. Initialize only hooks the game state signal, which
 * logs win or lose in debug builds.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

public class GameMechanicController : IInitializable, ITickable
{
    [Inject] private GameRule _gameRule = null;
    [Inject] private GameController _gameController = null;
    [Inject] private DiContainer _container = null;
    [Inject] private SolutionTracker _solutionTracker = null;
    [Inject] private LevelData _levelData = null;
    [Inject] private GameStateSignal _gameStateAfterSignal = null;
    [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData = null;
    [Inject] private MatchThreeGoalController matchThreeGoalController = null;
    [Inject] private GameConfigGetter gameConfigGetter = null;
    [Inject] private EndTurnSignal _endTurnSignal = null;
    [Inject] private ReshuffleSystem _reshuffleSystem = null;
    [Inject] private GameplayTutorialManager _gameplayTutorialManager = null;
    [Inject] private WinSystem _winSystem = null;
    [Inject] private LoseSystem _loseSystem = null;

    public void Initialize()
    {
        _gameStateAfterSignal.Listen(OnGameStateChanged);
    }

    public void Tick()
    {

    }

    private void OnGameStateChanged(GameState newGameState)
    {
        if (newGameState == GameState.ON_WIN)
        {
            if (Debug.isDebugBuild) Debug.Log("YOU WIN !!!");
        }
        else if (newGameState == GameState.ON_LOSE)
        {
            if (Debug.isDebugBuild) Debug.Log("YOU LOSE !!!");
        }
    }

    public void CheckGoal()
    {
        // If Win is already set, a completed goal list does not re-enter the win path and the
        // method falls through to the loss and turn checks.
        if (matchThreeGoalController.CheckWin()  && !bookKeepingMatchThreeData.Win)
        {
            _winSystem.OnSuccess();
            return;
        }

        if (_gameRule.CheckLose())
        {
            _loseSystem.Execute();
        }
        else
        {
            if (_solutionTracker.CheckSolvable())
            {
                if (_gameController.gameStarted)
                {
                    // The end-turn signal fires before forceLose is read.
                    _endTurnSignal.Fire();
                    // Only when no forced loss occurs is the tutorial shown, endTurnTriggered
                    // reset and the state returned to ON_PLAYER_CHOOSE.
                    if (!CheckForceLose())
                    {
                        _gameplayTutorialManager.ShowingTutorial();
                        bookKeepingMatchThreeData.endTurnTriggered = false;
                        _gameController.ChangeGameState(GameState.ON_PLAYER_CHOOSE);
                    }
                }
                else
                {
                    _gameController.StartGame();
                }
            }
            else
            {
                _reshuffleSystem.Execute();
            }
        }
    }

    /// <summary>
    /// Runs the lose system when forceLose is set and returns whether it did, so callers can skip
    /// their normal continuation.
    /// </summary>
    public bool CheckForceLose()
    {
        if (bookKeepingMatchThreeData.forceLose)
        {
            _loseSystem.Execute();
            return true;
        }
        else
        {
            return false;
        }
    }

}
