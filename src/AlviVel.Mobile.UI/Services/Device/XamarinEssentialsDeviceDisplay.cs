/*
 * Exposes the main display's height, width, density (as Scale) and keep-screen-on flag, reading
 * Xamarin.Essentials DeviceDisplay on every access without caching.
 */
using AlviVel.Mobile.Interfaces.DeviceDisplay;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Device
{
    public class XamarinEssentialsDeviceDisplay : IDeviceDisplay
    {
        public double Height => DeviceDisplay.MainDisplayInfo.Height;

        public double Width => DeviceDisplay.MainDisplayInfo.Width;

        public double Scale => DeviceDisplay.MainDisplayInfo.Density;

        public bool KeepScreenOn
        {
            get => DeviceDisplay.KeepScreenOn;
            set => DeviceDisplay.KeepScreenOn = value;
        }
    }
}
