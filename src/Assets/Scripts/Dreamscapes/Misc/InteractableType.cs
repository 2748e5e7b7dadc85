// The kind of UI control a click is passed on to.
namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// BUTTON is 0 and TOGGLE is 1, so reordering changes any values stored as numbers.
    /// </summary>
    public enum InteractableType
    {
        BUTTON,
        TOGGLE
    }
}
