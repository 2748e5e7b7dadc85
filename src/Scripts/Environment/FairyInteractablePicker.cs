/*
 * Tap handler variant: a simple tap runs the base scale pulse, then asks the injected dialogue UI
 * controller to show a random dialogue.
 */
namespace Fentaza.Dreamscapes.Environment
{
    using global::Dreamscapes.UI;
    using HedgehogTeam.EasyTouch;
    using Zenject;

    public class FairyInteractablePicker : InteractablePicker
    {
        [Inject]
        private DialogueUIController dialogueUiController;

        public override void OnSimpleTap(Gesture gesture)
        {
            base.OnSimpleTap(gesture);
            this.dialogueUiController.ShowRandomDialogue();
        }
    }
}
