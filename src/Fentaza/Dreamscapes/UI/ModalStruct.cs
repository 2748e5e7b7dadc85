// What a modal window shows (its id: the text/layout key) and what its buttons do.
using System;

namespace Fentaza.Dreamscapes.UI
{
    public struct ModalStruct
    {
        public string modalId;
        public Action onNoButtonClicked;
        public Action onYesButtonClicked;
        public Action onCloseButtonClicked;

        /// <summary>
        /// Every callback defaults to null, so a modal can be built from its id alone.
        /// </summary>
        public ModalStruct(string modalId, Action onNoButtonClicked = null, Action onYesButtonClicked = null, Action onCloseButtonClicked = null)
        {
            this.modalId = modalId;
            this.onNoButtonClicked = onNoButtonClicked;
            this.onYesButtonClicked = onYesButtonClicked;
            this.onCloseButtonClicked = onCloseButtonClicked;
        }
    }
}
