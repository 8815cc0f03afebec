/*
 * Gathers a snapshot of the device into one DeviceSettingsDto: its id, make, model, name,
 * platform, OS version, current and previous app build and version, locale, and a first-launch
 * timestamp. Version data comes from IVersionTracking, hardware data from Xamarin.Essentials
 * DeviceInfo.
 */
using System;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.Time;
using Xamarin.Essentials;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Shared.Platform;

namespace AlviVel.Mobile.UI.Services.Device
{
    public class DeviceSettingsService : IDeviceSettingsService
    {
        private readonly ITimeNow _timeNow;
        private readonly ICultureAccessor _cultureAccessor;
        private readonly IVersionTracking _versionTracking;
        private readonly IDeviceIdService _deviceIdService;

        public DeviceSettingsService(ITimeNow timeNow, ICultureAccessor cultureAccessor, IVersionTracking versionTracking, IDeviceIdService deviceIdService)
        {
            _timeNow = timeNow;
            _cultureAccessor = cultureAccessor;
            _versionTracking = versionTracking;
            _deviceIdService = deviceIdService;
        }

        public DeviceSettingsDto GetDeviceSettings()
        {
            var uniqueDeviceId = _deviceIdService.GetUniqueDeviceId(); 
            var deviceManufacturer = DeviceInfo.Manufacturer;
            var deviceModel = DeviceInfo.Model;
            var deviceName = DeviceInfo.Name;

            // Only the exact strings "Android" and "iOS" map to a known platform; any other
            // platform name becomes Unknown.
            var platform = DeviceInfo.Platform.ToString() switch
            {
                "Android" => ApplicationPlatform.Android,
                "iOS" => ApplicationPlatform.Ios,
                _ => ApplicationPlatform.Unknown
            };

            var deviceOS = DeviceInfo.Version;

            // int.Parse throws if the current build string is not an integer, so the build number
            // must be numeric.
            var deviceLatestBuild = int.Parse(_versionTracking.GetCurrentBuild());
            var deviceLatestVersion = _versionTracking.GetCurrentVersion();
            
            // Stays UtcTime.Undefined unless this is the first launch of the current version; then
            // it holds the current UTC time.
            var deviceLatestActiveDateTime = UtcTime.Undefined;
            if (_versionTracking.IsFirstLaunchForCurrentVersion())
            {
                deviceLatestActiveDateTime = _timeNow.UtcNow;
            }

            var previousVersion = _versionTracking.GetPreviousVersion();
            // A null previous build, as on a first install, gives a null build number instead of a
            // parse error; a non-null value must parse as an integer.
            var previousBuild = _versionTracking.GetPreviousBuild() == null ? (int?) null : int.Parse(_versionTracking.GetPreviousBuild());

            var locale = _cultureAccessor.GetCurrentCulture().Name;


            return new DeviceSettingsDto(uniqueDeviceId, deviceManufacturer, deviceModel, deviceName, platform,
                deviceOS, deviceLatestBuild, deviceLatestVersion, deviceLatestActiveDateTime, previousVersion,
                previousBuild, locale);
        }
    }
}
