using UnityEngine;
using Zenject;

public class SuccessMessage : MonoBehaviour {

	// ================ VARIABLES FROM OTHERS ===================//
	[Inject] GameController _gameController;
	[Inject] CanvasReshuffle _canvasReshuffle;
	[Inject] GameStateSignal _gameStateAftereSignal;
	// ==========================================================//

	// ================== PRIVATE VARIABLES =====================//
	Animator _animator;
	// ==========================================================//

	// ================== PUBLIC VARIABLES ======================//
	public GameObject successMessageEffect;
	// ==========================================================//

	// =================== FUNCTIONS ============================//
	private void Awake() {
		_animator = GetComponent<Animator>();
	}

	private void Start() {
		_gameStateAftereSignal.Listen(OnGameStateChanged);
	}

	private void OnDestroy() {
		_gameStateAftereSignal.Unlisten(OnGameStateChanged);
	}

	private void OnGameStateChanged(GameState newGameState) {
		//Don't Forget to Pass Game State that you want to do action to this event!!
		if(newGameState == GameState.ON_SUCCESS) {
			successMessageEffect.SetActive(true);
			_animator.SetBool("Complete", true);
		}
	}

	/// <summary>
	/// Success Message Final Action
	/// </summary>
	public void OnFinished() {
		_canvasReshuffle.SetCanvasActive(false);
		_gameController.ChangeGameState(GameState.ON_FINISHING);
		successMessageEffect.SetActive(false);
	}
}
