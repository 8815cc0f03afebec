/*
 * Exposes a string tag for push notifications.
 */
namespace AlviVel.Common.Support.PushNotification
{
    public interface INotificationTag
    {
        string Tag { get; }
    }
}
