/*
 * Collects device identity, platform, OS, app-version facts and the current culture into one
 * DeviceSettingsDto, reading hardware details from Xamarin.Essentials DeviceInfo and the rest from
 * the injected services.
 */
using AlviVel.Mobile.Interfaces.Identification;
using AlviVel.Mobile.Interfaces.Platform.Time;
using Xamarin.Essentials;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Connections.Version
{
    public class DeviceSettingsService : IDeviceSettingsService
    {
        private readonly ITimeNow _timeNow;
        private readonly Common.Localisation.Culture.ICultureAccessor _cultureAccessor;
        private readonly IVersionTracking _versionTracking;
        private readonly IDeviceIdService _deviceIdService;

        /// <summary>
        /// Stores the four services without null checks, so a null one fails only when
        /// GetDeviceSettings uses it.
        /// </summary>
        public DeviceSettingsService(
            ITimeNow timeNow,
            Common.Localisation.Culture.ICultureAccessor cultureAccessor,
            IVersionTracking versionTracking,
            IDeviceIdService deviceIdService
        ) {
            _timeNow = timeNow;
            _cultureAccessor = cultureAccessor;
            _versionTracking = versionTracking;
            _deviceIdService = deviceIdService;
        }

        public Common.DataTransferObjects.DeviceSettingsDto GetDeviceSettings() {
            var uniqueDeviceId = _deviceIdService.GetUniqueDeviceId();
            var deviceManufacturer = DeviceInfo.Manufacturer;
            var deviceModel = DeviceInfo.Model;
            var deviceName = DeviceInfo.Name;
            // Matches on the platform's string name, case-sensitively. Only "Android" and "iOS"
            // match, and every other platform becomes Other.
            var platform = DeviceInfo.Platform.ToString() switch
            {
                "Android" => ApplicationPlatform.Android,
                "iOS" => ApplicationPlatform.iOS,
                _ => ApplicationPlatform.Other
            };

            var osVersion = DeviceInfo.Version;
            // int.Parse throws unless the tracker's build string is a plain integer: "412" gives
            // 412, while "4.1.2" throws FormatException.
            var appBuildNumber = int.Parse( _versionTracking.GetCurrentBuild() );
            var appReadableVersion = _versionTracking.GetCurrentVersion();
            
            // Stays Undefined unless the tracker reports a first launch of the current version, in
            // which case it takes the current UTC time from the injected clock.
            var firstInstallTimestampUtc = UtcTime.Undefined;
            if( _versionTracking.IsFirstLaunchForCurrentVersion() )
            {
                firstInstallTimestampUtc = _timeNow.UtcNow;
            }

            var previousAppReadableVersion = _versionTracking.GetPreviousVersion();
            // A null previous build yields null instead of being parsed. A non-numeric one throws,
            // as the current build does.
            var previousAppBuildNumber = _versionTracking.GetPreviousBuild() is not null
                ? int.Parse( _versionTracking.GetPreviousBuild() )
                : (int?) null;

            // Only the culture's Name, such as "en-GB", goes into the DTO.
            var currentDeviceCulture = _cultureAccessor.GetCurrentCulture().Name;

            return new Common.DataTransferObjects.DeviceSettingsDto(
                uniqueDeviceId,
                deviceManufacturer,
                deviceModel,
                deviceName,
                platform,
                osVersion,
                appBuildNumber,
                appReadableVersion,
                firstInstallTimestampUtc,
                previousAppReadableVersion,
                previousAppBuildNumber,
                currentDeviceCulture
            );
        }
    }
}
