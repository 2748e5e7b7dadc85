/*
 * Runs the match-three round's game-state machine, which starts in ON_BEFORE_START. StartGame
 * publishes the instance, spawns the starting boosters, shows the tutorial and moves to
 * ON_PLAYER_CHOOSE. Pause and unpause switch Time.timeScale alongside their state changes. Each
 * state change fires a before-signal and then an after-signal.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;

public class GameController : IGameController {

    [Inject]
    GameStateBeforeSignal _gameStateBeforeSignal;

    [Inject]
    GameStateSignal _gameStateAftereSignal;

    [Inject]
    AddBonusMoveSignal _addBonusMoveSignal;

    [Inject]
    BoosterSystem _boosterSystem;

    [Inject]
    GameplayTutorialManager _gameplayTutorialManager;

    [Inject]
    BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;

    public bool gameStarted = false;

    public GameState prevGameState {
        get;
        private set;
    }

    public GameState currentGameState {
        get;
        private set;
    }

    public GameController() {
        currentGameState = GameState.ON_BEFORE_START;
    }

    private static GameController instance;

    public static GameController Instance { get { return instance; } }

    public void ChangeGameState(GameState newGameState) {
        // ON_WIN is terminal, so every later state request is ignored, though PauseGame still sets
        // timeScale before asking.
        if (currentGameState == GameState.ON_WIN) {
            return;
        }
        // Requesting the current state fires no signals and leaves prevGameState untouched.
        if (newGameState != currentGameState) {
            _gameStateBeforeSignal.Fire(currentGameState, newGameState);
            prevGameState = currentGameState;
            currentGameState = newGameState;
            _gameStateAftereSignal.Fire(currentGameState);
        }
    }

    public void StartGame() {
        // The static Instance stays null until StartGame runs.
        instance = this;
        gameStarted = true;
        _boosterSystem.SpawnInitBooster(bookKeepingMatchThreeLoadData.initBoosters);
        _gameplayTutorialManager.ShowingTutorial();
        ChangeGameState(GameState.ON_PLAYER_CHOOSE);
    }

    public void PauseGame() {
        Time.timeScale = 0f;
        ChangeGameState(GameState.ON_PAUSE);
    }

    public void BackToPreviousGameState() {
        ChangeGameState(prevGameState);
    }

    public void UnPauseGame() {
        // This is skipped when the previous state is itself ON_PAUSE, so time stays frozen and the
        // state stays put.
        if (prevGameState != GameState.ON_PAUSE) {
            Time.timeScale = 1f;
            ChangeGameState(prevGameState);
        }
    }

}
