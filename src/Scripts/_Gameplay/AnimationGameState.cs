/*
 * Pauses an Animator outside chosen game states. On each state-change signal, the animator runs at
 * the speed it had in Awake if the new state is listed, and at speed zero otherwise. It listens to
 * the signal only while this component is enabled.
 */
using System.Collections.Generic;
using TinyCore.Unity.Tween;
using TinyCore.UnityEditor;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Animator))]
public class AnimationGameState : MonoBehaviour
{
    [Inject]
    GameStateSignal _gameStateAftereSignal;

    private Animator _animator;

    private float _originAnimationSpeed;

    public List<GameState> desiredGameStates;

    // Use this for initialization
    void Awake()
    {
        _animator = GetComponent<Animator>();
        _originAnimationSpeed = _animator.speed;
    }

    void OnEnable()
    {
        _gameStateAftereSignal.Listen(OnGameStateChangeHandler);
    }

    void OnDisable()
    {
        _gameStateAftereSignal.Unlisten(OnGameStateChangeHandler);
    }

    void OnGameStateChangeHandler(GameState gameState)
    {
        if (_animator != null)
        {
            if (desiredGameStates.Contains(gameState))
            {
                _animator.speed = _originAnimationSpeed;
            }
            else
            {
                _animator.speed = 0.0f;
            }
        }
    }
}
