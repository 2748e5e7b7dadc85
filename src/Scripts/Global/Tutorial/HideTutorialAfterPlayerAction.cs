/*
 * Hides the tutorial step canvas when the game leaves the PLAYER_SWAP_AND_BOOST state, listening
 * to the before-change signal from Start until OnDestroy.
 */
using UnityEngine;
using Zenject;

public class HideTutorialAfterPlayerAction : MonoBehaviour
{
	[Inject]
	GameStateBeforeSignal _gameStateBeforeSignal;

	/// <summary>
	/// Optional injection, so this stays null when no CanvasTutorialStep is bound.
	/// </summary>
	[Inject(Optional = true)]
	CanvasTutorialStep _canvasTutorialStep;

	// Use this for initialization
	void Start()
	{
		_gameStateBeforeSignal.Listen(OnGameStateBeforeChanged);
	}

	void OnDestroy()
	{
		_gameStateBeforeSignal.Unlisten(OnGameStateBeforeChanged);
	}

	void OnGameStateBeforeChanged(GameState gameState, GameState nextGameState)
	{
		if(gameState == GameState.PLAYER_SWAP_AND_BOOST)
		{
			_canvasTutorialStep.HideTutorial();
		}
	}
}
