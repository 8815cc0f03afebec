// Stands in for Xamarin.Essentials DeviceInfo: describes the headless device, which takes the app's Android paths.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Manufacturer => "AlviVel";

        public static string Model => "Headless";

        public static string Name => Environment.MachineName;

        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>The Android version the headless device reports.</summary>
        public static Version Version { get; } = new Version(13, 0);
    }
}
