/*
 * Turns game-state transitions into UnityEvents set up in the inspector. Before a change it fires
 * eventOnStateExit if the state being left is in gameStateExitList. After a change it fires
 * eventOnStateEnter if the new state is in gameStateEnterList; the upcoming state passed to the
 * before-handler plays no part. Both injected signals are subscribed in Start and released in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using Zenject;

public class EventOnGameState : MonoBehaviour
{
	[Inject]
	GameStateBeforeSignal _gameStateBeforeSignal;

	[Inject]
	GameStateSignal _gameStateAfterSignal;

	public List<GameState> gameStateEnterList;
	public UnityEvent eventOnStateEnter;

	public List<GameState> gameStateExitList;
	public UnityEvent eventOnStateExit;

	// Use this for initialization
	void Start()
	{
		_gameStateBeforeSignal.Listen(OnGameStateBeforeChanged);
		_gameStateAfterSignal.Listen(OnGameStateChanged);
	}

	void OnDestroy()
	{
		_gameStateBeforeSignal.Unlisten(OnGameStateBeforeChanged);
		_gameStateAfterSignal.Unlisten(OnGameStateChanged);
	}

	void OnGameStateBeforeChanged(GameState gameState, GameState nextGameState)
	{
		if (gameStateExitList.Contains(gameState))
		{
			if (eventOnStateExit != null)
			{
				eventOnStateExit.Invoke();
			}
		}
	}

	void OnGameStateChanged(GameState newGameState)
	{
		if (gameStateEnterList.Contains(newGameState))
		{
			if (eventOnStateEnter != null)
			{
				eventOnStateEnter.Invoke();
			}
		}
	}
}
