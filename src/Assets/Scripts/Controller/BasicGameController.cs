/*
 * Holds the previous and current game state and changes them on request, firing the before-signal
 * with the old and new state first, then the after-signal with the new state.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

public class BasicGameController : IGameController {

    [Inject]
    GameStateBeforeSignal gameStateBeforeSignal;

    [Inject]
    GameStateSignal gameStateAfterSignal;

    public BasicGameController() {
    }

    public GameState prevGameState {
        get; private set;
    }

    public GameState currentGameState {
        get; private set;
    }

    public void ChangeGameState(GameState newGameState) {
        gameStateBeforeSignal.Fire(currentGameState, newGameState);
        prevGameState = currentGameState;
        currentGameState = newGameState;
        gameStateAfterSignal.Fire(newGameState);
    }
}
