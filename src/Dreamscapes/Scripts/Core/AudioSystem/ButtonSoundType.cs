// The UI sounds a button can play.
namespace Fentaza.Dreamscapes.Audio
{
    public enum ButtonSoundType
    {
        NORMAL_BUTTON,
        CLOSE_BUTTON,
        OPEN_WINDOW,
        CONFIRM_DECORATION_BUTTON,
        HAMMER_BUTTON
    }
}
