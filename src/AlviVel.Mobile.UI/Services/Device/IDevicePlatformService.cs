/*
 * Contract that reports the push notification platform of the current device.
 */
using AlviVel.Common.Support.PushNotification;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Device
{
    public interface IDevicePlatformService
    {
        PushNotificationPlatform CurrentPlatform();
    }
}
