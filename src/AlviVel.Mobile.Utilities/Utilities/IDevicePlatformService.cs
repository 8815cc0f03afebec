using AlviVel.Common.Support.PushNotification;

namespace AlviVel.Mobile.Utilities.Utilities
{
    /// <summary>
    /// The platform the app runs on.
    /// </summary>
    public interface IDevicePlatformService
    {
        /// <summary>
        /// The platform as push notifications name it.
        /// </summary>
        PushNotificationPlatform CurrentPlatform();

        /// <summary>
        /// The platform name as Xamarin.Forms gives it, e.g. "Android" or "iOS".
        /// </summary>
        string GetCurrentPlatform();
    }
}
