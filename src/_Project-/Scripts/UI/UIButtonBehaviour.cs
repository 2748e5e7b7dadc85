/*
 * Forwards clicks on the attached Button to the optionally injected UIEvent as a change-of-state
 * request, chosen by stateTransitionBehavior. The listener is added in OnEnable and removed in
 * OnDisable, and clicks are ignored while bookKeepingUiData reports the UI as not interactable.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace Fentaza.Dreamscapes.UI {
    [RequireComponent(typeof(Button))]
    public class UIButtonBehaviour : MonoBehaviour {
        public Button button;
        public EnumButtonBehavior stateTransitionBehavior;
        public EnumState targetState;

        [InjectOptional]
        private UIEvent _UIEvent;

        [Inject]
        private BookKeepingUiData bookKeepingUiData;

        /// <summary>
        /// Set once in Awake, so a button assigned after Awake never gets a listener.
        /// </summary>
        bool isRefNull;
        bool isInTransition;

        /// <summary>
        /// Editor-time helper that fills the button field from the required Button component.
        /// </summary>
        void Reset() {
            var btn = GetComponent<Button>();
            if(btn != null) {
                button = btn;
            }
        }

        void Awake() {
            isRefNull = button == null;
        }

        void OnEnable() {
            if(!isRefNull) {
                button.onClick.AddListener(ButtonClickHandler);
            }
        }

        void OnDisable() {
            if(!isRefNull) {
                button.onClick.RemoveListener(ButtonClickHandler);
            }
        }

        void ButtonClickHandler() {
            if(!bookKeepingUiData.IsInteractable) { return; }
            // The UIEvent injection is optional; without it a click does nothing.
            if(_UIEvent != null) {
                switch(stateTransitionBehavior) {
                    // PushState and GoToState both send GoToState with targetState, while PopState
                    // sends EnumState.None as the target.
                    case EnumButtonBehavior.PushState:
                    case EnumButtonBehavior.GoToState:
                        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, targetState, default(ModalStruct));
                        break;
                    case EnumButtonBehavior.PopState:
                        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None, default(ModalStruct));
                        break;
                }
            }
        }
    }
}
