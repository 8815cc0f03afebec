/*
 * Keeps a dog's location monitoring alive by calling the location API every 30 seconds while
 * started, and can also keep the screen on. Start hands the repeating call to the interval helper
 * and may set the display flag. Stop halts the interval and clears that flag.
 */
using System;
using AlviVel.Mobile.Interfaces.DeviceDisplay;
using AlviVel.Mobile.Utilities.Utilities.Interval;
using AlviVel.Mobile.Connections.API.Location;

namespace AlviVel.Mobile.UI.Services.Location.KeepAlive
{
    public class LocationMonitorKeepAlive : ILocationMonitorKeepAlive
    {
        public const int KeepAliveSeconds = 30;

        private readonly IDeviceDisplay _deviceDisplay;
        private readonly IActionOnInterval _actionOnInterval;
        private readonly ILocationClientApi _locationClientApi;

        public LocationMonitorKeepAlive(
            IDeviceDisplay deviceDisplay,
            IActionOnInterval actionOnInterval,
            ILocationClientApi locationClientApi)
        {
            _deviceDisplay = deviceDisplay;
            _actionOnInterval = actionOnInterval;
            _locationClientApi = locationClientApi;
        }

        public void Start(Guid dogId, bool forceKeepScreenOn)
        {
            _actionOnInterval.Begin(async () =>
            {
                await _locationClientApi.KeepMonitorAlive(dogId);
            }, TimeSpan.FromSeconds(KeepAliveSeconds));

            // False leaves the screen flag as it was and does not turn it off.
            if (forceKeepScreenOn)
                _deviceDisplay.KeepScreenOn = true;
        }

        public void Stop()
        {
            _actionOnInterval.Stop();
            // The flag is cleared even if Start did not set it.
            _deviceDisplay.KeepScreenOn = false;
        }
    }
}
