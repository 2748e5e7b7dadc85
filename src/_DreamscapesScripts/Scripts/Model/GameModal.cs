/*
 * Zenject-managed holder of the current gameplay modal and a back-button UnityEvent that dialogs
 * subscribe to while open. Initialize subscribes to the before- and after-state signals, creates
 * the event if missing and resets the modal to NONE; LateDispose unsubscribes. Listeners added
 * before Initialize runs can meet a null event.
 */
using UnityEngine.Events;
using Zenject;

namespace Fentaza.Dreamscapes
{
	public class GameplayUIStateManager : IInitializable, ITickable, ILateDisposable {
		
		[Inject] public GameStateBeforeSignal _gameStateBeforeSignal;
		[Inject] public GameStateSignal _gameStateAftereSignal;
		
		public GameModal currentModal { get; set; }
		public UnityEvent OnBackButtonEvent;

		public void Initialize() {
			_gameStateBeforeSignal.Listen(OnGameStateBeforeSignal);
			_gameStateAftereSignal.Listen(OnGameStateAfterSignal);
			if(OnBackButtonEvent == null) {
				OnBackButtonEvent = new UnityEvent();
			}
			currentModal = GameModal.NONE;
		}

		public void Tick() {

		}

		public void LateDispose() {
			_gameStateBeforeSignal.Unlisten(OnGameStateBeforeSignal);
			_gameStateAftereSignal.Unlisten(OnGameStateAfterSignal);
		}

		private void OnGameStateBeforeSignal (GameState currentState, GameState newState)
		{
		}

		private void OnGameStateAfterSignal (GameState currentState)
		{		
		}

		private void OnBackButtonPressed() {
			OnBackButtonEvent.Invoke();
		}
	}
}
