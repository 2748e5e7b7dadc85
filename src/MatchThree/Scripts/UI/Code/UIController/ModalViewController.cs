// The modal window: shows the text of the ModalStruct sent by SetModalSignal ("UI-new/modal/<id>") and runs its button
// actions (which may change the state themselves, as UIEventHandler's quit question does); a button that has no action, or
// whose action left the modal up (the Facebook log-out's Yes), closes the modal. The back button closes it (UIEventHandler
// pops the state after OnBackButtonPressed).
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    public class ModalViewController : MonoBehaviour
    {
        public static Action OnBackButtonPressed;

        public Text textMessage;
        public Button buttonYes;
        public Button buttonNo;
        public Button buttonClose;

        SetModalSignal _setModalSignal;
        ChangeStateSignal _changeStateSignal;
        UIModel _uiModel;
        ModalStruct current;

        // Injected while the window may still be hidden: the modal is set before the window is shown.
        [Inject]
        void Construct(SetModalSignal setModalSignal, ChangeStateSignal changeStateSignal, UIModel uiModel)
        {
            _uiModel = uiModel;
            _setModalSignal = setModalSignal;
            _changeStateSignal = changeStateSignal;
            _setModalSignal.Listen(HandleSetModal);
            if (buttonYes != null) buttonYes.onClick.AddListener(() => Answer(current.onYesButtonClicked));
            if (buttonNo != null) buttonNo.onClick.AddListener(() => Answer(current.onNoButtonClicked));
            if (buttonClose != null) buttonClose.onClick.AddListener(() => Answer(current.onCloseButtonClicked));
        }

        void OnDestroy()
        {
            if (_setModalSignal != null) _setModalSignal.Unlisten(HandleSetModal);
            OnBackButtonPressed = null;
        }

        void HandleSetModal(ModalStruct modal)
        {
            current = modal;
            if (textMessage != null) textMessage.text = LocalizationWrapper.GetTranslation("UI-new/modal/" + modal.modalId);
            if (buttonYes != null) buttonYes.gameObject.SetActive(modal.onYesButtonClicked != null);
            if (buttonNo != null) buttonNo.gameObject.SetActive(modal.onNoButtonClicked != null);
        }

        void Answer(Action action)
        {
            if (action != null) action();
            if (_uiModel.activeState.Name == EnumState.Modal) _changeStateSignal.Fire(EnumButtonBehavior.PopState, EnumState.None);
        }
    }
}
