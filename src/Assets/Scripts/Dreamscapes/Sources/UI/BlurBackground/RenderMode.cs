/*
 * Blur render modes: the whole screen, UI, or UI only.
 */
namespace SuperBlur
{
    public enum RenderMode
    {
        Screen,
        UI,
        OnlyUI
    }
}
