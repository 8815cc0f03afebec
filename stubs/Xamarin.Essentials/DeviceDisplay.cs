// Stands in for Xamarin.Essentials DeviceDisplay: a fixed portrait phone screen.
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        /// <summary>1080 x 2160 pixels at density 3 (360 x 720 device-independent units).</summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 2160, 3);

        /// <summary>Only remembered: there is no screen to keep on.</summary>
        public static bool KeepScreenOn { get; set; }
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        /// <summary>In pixels.</summary>
        public double Width { get; }

        /// <summary>In pixels.</summary>
        public double Height { get; }

        public double Density { get; }
    }
}
