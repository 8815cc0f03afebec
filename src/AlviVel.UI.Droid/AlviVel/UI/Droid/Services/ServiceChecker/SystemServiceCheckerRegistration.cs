using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Support;
using AlviVel.Mobile.UI.Services.ServiceChecker;

namespace AlviVel.UI.Droid.Services.ServiceChecker
{
    public static class SystemServiceCheckerRegistration
    {
        /// <summary>
        /// Registers the Android checker for the device's OS version: from Android 12 Bluetooth
        /// needs the nearby-devices permissions (scan and connect), before it only the install-time
        /// Bluetooth permissions.
        /// </summary>
        public static IServiceCollection RegisterSystemServiceChecker(IServiceCollection services, DeviceVersion deviceVersion)
        {
            return services.AddSingleton<ISystemServiceChecker>(
                new AndroidSystemServiceChecker(UsesNearbyDevicesPermissions(deviceVersion)));
        }

        /// <summary>
        /// The OS version is Android's release string, e.g. "12", "8.1.0"; one that cannot be read
        /// counts as older than 12.
        /// </summary>
        private static bool UsesNearbyDevicesPermissions(DeviceVersion deviceVersion)
        {
            var majorVersion = (deviceVersion?.OperatingSystemVersion ?? string.Empty).Split('.')[0];
            return int.TryParse(majorVersion, out var major) && major >= 12;
        }
    }
}
