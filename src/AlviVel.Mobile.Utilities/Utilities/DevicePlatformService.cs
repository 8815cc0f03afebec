/*
 * Reports the running platform using the Xamarin.Forms runtime name, and maps that name onto the
 * push-notification platform enum.
 */
using System;
using AlviVel.Common.Support.PushNotification;
using Xamarin.Forms;

namespace AlviVel.Mobile.Utilities.Utilities
{
    public class DevicePlatformService : IDevicePlatformService
    {
        /// <summary>
        /// Throws for a platform that cannot receive push notifications.
        /// </summary>
        public PushNotificationPlatform CurrentPlatform()
        {
            var platform = GetCurrentPlatform();
            switch (platform)
            {
                case Device.iOS:
                    return PushNotificationPlatform.Ios;
                case Device.Android:
                    return PushNotificationPlatform.Android;
                // Every runtime name other than iOS and Android lands here, so callers on any
                // other platform must handle this exception.
                default:
                    throw new PlatformNotSupportedException($"Push notifications are not supported on {platform}");
            }
        }

        public string GetCurrentPlatform() => Device.RuntimePlatform;
    }
}
