/*
 * Exposes screen height, width and scale, plus a settable keep-screen-on flag.
 */
namespace AlviVel.Mobile.Interfaces.DeviceDisplay
{
    public interface IDeviceDisplay
    {
        double Height { get; }

        double Width { get; }

        double Scale { get; }

        bool KeepScreenOn { get; set; }
    }
}
