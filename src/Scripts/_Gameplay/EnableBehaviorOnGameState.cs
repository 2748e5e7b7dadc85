/*
 * Turns a set of Behaviour components on when the game enters a listed state and off for any other
 * state, reacting to the signal only while enabled.
 */
using System.Collections.Generic;
using TinyCore.Unity.Tween;
using UnityEngine;
using Zenject;

public class EnableBehaviorOnGameState : MonoBehaviour
{
    [Inject]
    GameStateSignal _gameStateAftereSignal;

    public Behaviour[] behaviours;

    public List<GameState> desiredGameStates;

    void OnEnable()
    {
        _gameStateAftereSignal.Listen(OnGameStateChangeHandler);
    }

    void OnDisable()
    {
        _gameStateAftereSignal.Unlisten(OnGameStateChangeHandler);
    }

    private void OnGameStateChangeHandler(GameState gameState)
    {
        var isEnabled = desiredGameStates.Contains(gameState);

        for (int i = behaviours.Length, j = 0; j < i; j++)
        {
            behaviours[j].enabled = isEnabled;
        }
    }
}
