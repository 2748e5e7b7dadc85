/*
 * Drives the end of each match-three turn on every system tick, and acts only once the board is
 * settled: every expected tile is placed, the board is not empty and no tiles are left to pull. In
 * ON_ANIMATION it checks for further solutions. When none remain it ends the turn once, either by
 * checking goals or by running the board's special end-turn effects. Those effects run in a
 * coroutine, one group after another, and AnimateTime then returns the game to ON_ANIMATION, or to
 * ON_FINISHING on a win. In ON_FINISHING the bonus bomb system runs instead.
 */
using Fentaza.Dreamscapes;
using Zenject;

public class MatchThreeRunningSystem : BaseSystem {
    [Inject]
    private BoardPool boardPool;
    [Inject]
    private GameController _gameController;
    [Inject]
    private GameMechanicController _gameMechanicController;
    [Inject]
    private CoroutineManager _coroutineManager;
    [Inject]
    private ReshuffleSystem _reshuffleSystem;
    [Inject]
    private BonusBombSystem _bonusBombSystem;
    [Inject]
    private SolutionCheckerSystem _solutionCheckerSystem;
    [Inject]
    private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    /// <summary>
    /// Set while special end-turn effects run; on the next settled pass it sends the code to goal
    /// checking instead of rerunning the effects, and is cleared there.
    /// </summary>
    public bool waitSpecialEndTurnBegin;

    /// <summary>
    /// Keeps the end of turn from firing twice; of the code here, only AnimateTime clears it.
    /// </summary>
    public bool turnEnd;

    public bool hasSpecialEndTurn {
        get {
            return boardPool.specialEndTurns != null && boardPool.specialEndTurns.Count > 0;
        }
    }

    protected override void ExecuteSystem() {
        RunningSystem();
    }

    private void RunningSystem() {
        var isAllTiled = boardPool.OnTiledTile == boardPool.expectedTileCount;
        // Without this check an empty board would count as fully tiled, since zero placed equals
        // zero expected.
        var isBoardEmpty = boardPool.expectedTileCount == 0;
        var pullTileStackEmpty = bookKeepingMatchThreeData.totalPullStack == 0;

        if(isAllTiled && !isBoardEmpty && pullTileStackEmpty) {
            if(_gameController.currentGameState == GameState.ON_ANIMATION) {
                var solutionFound = _solutionCheckerSystem.CheckSolution(null, null, false);

                // A found solution means the cascade continues, so the turn is not ended; the
                // combo count grows on each such check.
                if(solutionFound) {
                    bookKeepingMatchThreeData.solutionComboCount++;
                } else if(!turnEnd && !_reshuffleSystem.isShuffling) {
                    turnEnd = true;

                    if(hasSpecialEndTurn && !bookKeepingMatchThreeData.currentMoveUseBooster) {
                        // Special effects are skipped if they already ran this turn or the game
                        // has not started, and the goal is checked directly.
                        if(waitSpecialEndTurnBegin || bookKeepingMatchThreeData.endTurnTriggered || !_gameController.gameStarted) {
                            waitSpecialEndTurnBegin = false;
                            _gameMechanicController.CheckGoal();
                            bookKeepingMatchThreeData.solutionComboCount = 0;
                        }else {
                            ExecuteSpecialEndTurn();
                        }
                    }else {
                        _gameMechanicController.CheckGoal();
                        bookKeepingMatchThreeData.solutionComboCount = 0;
                    }
                }
            }else if(_gameController.currentGameState == GameState.ON_FINISHING) {
                _bonusBombSystem.Execute();
            }
        }
    }

    private void ExecuteSpecialEndTurn() {
        // Leaving ON_ANIMATION stops RunningSystem from handling the board until AnimateTime
        // restores a state.
        _gameController.ChangeGameState(GameState.ON_SPECIAL_EFFECT);

        bookKeepingMatchThreeData.endTurnTriggered = true;

        waitSpecialEndTurnBegin = true;

        _coroutineManager.StartCoroutine(WaitForAllSpecialEndTurnFinish());
    }

    private System.Collections.IEnumerator WaitForAllSpecialEndTurnFinish() {
        ISpecialEndTurn specEndTurn = null;

        foreach(var item in boardPool.specialEndTurns) {
            // The count is read before the calls, so OnSpecialEndTurn runs only on the entries
            // present when the group starts.
            int specEndTurnCount = item.Value.Count;

            for(int i = 0; i < specEndTurnCount; i++) {
                item.Value[i].OnSpecialEndTurn();
            }

            // Polls once per frame until no entry in this group has finishSpecial false; only then
            // does the next group start.
            do {
                specEndTurn = item.Value.Find(x => x.finishSpecial == false);
                yield return null;
            } while(specEndTurn != null);
        }

        AnimateTime();
    }

    public void AnimateTime() {
        turnEnd = false;

        // A win sends the game to ON_FINISHING, where RunningSystem runs the bonus bomb system.
        if(!bookKeepingMatchThreeData.Win)
            _gameController.ChangeGameState(GameState.ON_ANIMATION);
        else
            _gameController.ChangeGameState(GameState.ON_FINISHING);
    }
}
