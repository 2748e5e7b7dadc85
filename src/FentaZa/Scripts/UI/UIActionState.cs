/*
 * Pairs the button behaviour that caused a navigation with its target state. UIModel appends one
 * of these for each accepted GoToState or ShowModal call.
 */
namespace Fentaza.Dreamscapes.UI
{
    public struct UIActionState
    {
        public EnumButtonBehavior buttonBehavior;
        public EnumState enumState;

        public UIActionState(EnumButtonBehavior buttonBehavior, EnumState enumState)
        {
            this.buttonBehavior = buttonBehavior;
            this.enumState = enumState;
        }
    }
}
