/*
 * Declares two ways to process push notification data: Handle returns a Task to await,
 * HandleInBackground returns void, and both take a foreground flag.
 */
using System.Threading.Tasks;
using AlviVel.Common.PushNotifications;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers
{
    public interface IPushNotificationHandler
    {
        Task Handle(PushNotificationData data, bool handledWhileAppInForeground);
        void HandleInBackground(PushNotificationData data, bool handleWhileAppInForeground);
    }
}
