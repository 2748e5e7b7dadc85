// An image shown in a notification.
namespace Fentaza.Dreamscapes.UI
{
    public interface INotificationSprite
    {
    }
}
