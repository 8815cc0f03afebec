/*
 * Declares a method that returns the device's settings as a DeviceSettingsDto.
 */
using AlviVel.Common.DataTransferObjects;

namespace AlviVel.Mobile.Connections.Version
{
    public interface IDeviceSettingsService
    {
        DeviceSettingsDto GetDeviceSettings();
    }
}
