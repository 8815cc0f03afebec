/*
 * Resets the launcher badge by cancelling all of this app's shown notifications through the system
 * NotificationManager. No badge count is set directly.
 */
using Android.App;
using AlviVel.Mobile.UI.Services.Notification.AppIconBadge;

namespace AlviVel.Mobile.Droid.Services.Notifications
{
    public class DroidAppIconBadgeManager : IAppIconBadgeManager
    {
        public void ResetToZero()
        {
            var notificationManager = (NotificationManager)Application.Context.GetSystemService(Application.NotificationService);
            notificationManager.CancelAll();
        }
    }
}
