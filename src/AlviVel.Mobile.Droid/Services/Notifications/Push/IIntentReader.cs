/*
 * Reads push notification data out of an Android Intent, returning it wrapped in a Maybe.
 */
using Android.Content;
using AlviVel.Common.PushNotifications;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Droid.Services.Notifications.Push
{
    public interface IIntentReader
    {
        Maybe<PushNotificationData> ExtractPushNotificationData(Intent intent);
    }
}
