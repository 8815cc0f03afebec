/*
 * Declares the async call that sends a user's device settings and returns a DeviceSettingsDto in a
 * Result.
 */
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.Shared.Monad;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Settings
{
    public interface ISettingsApi
    {
        Task<Result<DeviceSettingsDto>> UpdateDeviceSettings(Guid userId, DeviceSettingsDto deviceSettingsDto);
    }
}
