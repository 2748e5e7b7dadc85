/*
 * Drives the reshuffle overlay. Start subscribes to the reshuffle begin and end signals and to the
 * after-state signal, and OnDestroy removes the same three. Begin shows the begin particle and
 * hides the finish one, finish does the opposite, and either object may be unassigned. Entering
 * ON_RESHUFFLE raises the Animator's Show flag, entering ON_IDLE lowers it, and other states leave
 * it as it is.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Spine.Unity;
using Fentaza.Dreamscapes.MatchThreeSignal;

public class CanvasReshuffle : MonoBehaviour {

	// ================ VARIABLES FROM OTHERS ===================/
	[Inject] GameStateBeforeSignal _gameStateBeforeSignal;
	[Inject] GameStateSignal _gameStateAfterSignal;
	[Inject] GameController _gameController;
	[Inject] ReshuffleBeginSignal onReshuffleBegin;
	[Inject] ReshuffleEndSignal onReshuffleEnd;
	// ==========================================================//

	// ================== PRIVATE VARIABLES =====================/
	Animator _animator;
	// ==========================================================//

	// ================== PUBLIC VARIABLES ======================/
	public GameObject particleReshuffleBegin;
	public GameObject particleReshuffleFinish;
	// ==========================================================//

	// =================== FUNCTIONS ============================/
	private void Awake() {
		// Needs an Animator on this object with a bool parameter named Show.
		_animator = GetComponent<Animator>();
	}

	private void Start() {
		onReshuffleBegin.Listen(OnBeginShuffling);
		onReshuffleEnd.Listen(OnFinishShuffling);
		_gameStateAfterSignal.Listen(OnGameStateChanged);
	}

	private void OnDestroy() {
		onReshuffleBegin.Unlisten(OnBeginShuffling);
		onReshuffleEnd.Unlisten(OnFinishShuffling);
		_gameStateAfterSignal.Unlisten(OnGameStateChanged);
	}

	private void OnGameStateBeforeChanged(GameState oldGameState, GameState newGameState) {
		//Don't Forget to Pass Game State that you want to do action to this event!!
		if(oldGameState == GameState.ON_RESHUFFLE) {
			OnFinishShuffling();
		}
	}

	private void OnGameStateChanged(GameState newGameState) {
		//Don't Forget to Pass Game State that you want to do action to this event!!
		if(newGameState == GameState.ON_RESHUFFLE) {
			SetCanvasActive(true);
		}
		else if(newGameState == GameState.ON_IDLE) {
			SetCanvasActive(false);
		}
	}

	void OnBeginShuffling() {
		//Action Begin Shuffling
		if(particleReshuffleBegin != null) {
			particleReshuffleBegin.SetActive(true);
		}
		if(particleReshuffleFinish != null) {
			particleReshuffleFinish.SetActive(false);
		}
	}

	void OnFinishShuffling() {
		//Action Finish Shuffling
		if(particleReshuffleBegin != null) {
			particleReshuffleBegin.SetActive(false);
		}
		if(particleReshuffleFinish != null) {
			particleReshuffleFinish.SetActive(true);
		}
	}

	/// <summary>
	/// Public so other screens can hide the overlay, as the success message does when a level
	/// finishes.
	/// </summary>
	public void SetCanvasActive(bool active) {
		_animator.SetBool("Show", active);
	}
}
