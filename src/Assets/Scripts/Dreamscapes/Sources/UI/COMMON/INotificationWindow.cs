namespace Fentaza.Dreamscapes.UI
{
    /// <summary>
    /// Interface used for Itemized "NOTIFICATION TYPE" Windows.
    /// With window ID based on its NOTIFICATION ID respectively.
    /// With identity system inside its notification window.
    /// </summary>
    public interface INotificationWindow
    {
        string Id { get; }

        void SetupData(NotificationData notificationData);
    }
}
