// The state of the win-level gown event shown in its info window.
namespace Fentaza.Dreamscapes.UI
{
    public enum EnumGownResult
    {
        START,
        END,
        EXPIRED
    }
}
