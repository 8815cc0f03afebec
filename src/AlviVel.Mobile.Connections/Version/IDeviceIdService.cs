/*
 * Declares a method that returns a unique id string for the device.
 */
namespace AlviVel.Mobile.Connections.Version
{
    public interface IDeviceIdService
    {
        string GetUniqueDeviceId();
    }
}
