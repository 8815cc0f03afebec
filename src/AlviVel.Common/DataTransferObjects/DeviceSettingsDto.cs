/*
 * Carries a device's identity, platform, OS, app version and language as an audit record inherited
 * from BaseAuditDTO. The constructor rejects null for every required argument, passes the required
 * strings through NonEmptyString, turns the OS Version into text and normalises the first-launch
 * time. It leaves CreatedAt and LastModified undefined, and UpdateIdCreatedAt fills in the id and
 * both audit times afterwards.
 */
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Utility.Annotations;
using System;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Common.DataTransferObjects
{
    public class DeviceSettingsDto : BaseAuditDTO
    {
        private readonly string _deviceId;
        private readonly string _deviceManufacturer;
        private readonly string _deviceModelNumber;
        private readonly string _deviceName;
        private readonly string _osVersion;
        private readonly string _appVersion;
        private readonly UtcTime _firstLaunchCurrentAppVersion;
        private readonly string _deviceLanguage;

        public string DeviceId => _deviceId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.DeviceSettingsDto::DeviceId()' is null.");

        public string DeviceManufacturer => _deviceManufacturer ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.DeviceSettingsDto::DeviceManufacturer()' is null.");

        public string DeviceModelNumber => _deviceModelNumber ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.DeviceSettingsDto::DeviceModelNumber()' is null.");

        public string DeviceName => _deviceName ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.DeviceSettingsDto::DeviceName()' is null.");

        /// <summary>
        /// Platform and AppBuildNumber are plain values with no checks: any enum value and any
        /// build number, including zero or a negative, is accepted.
        /// </summary>
        public ApplicationPlatform Platform { get; }

        public string OSVersion => _osVersion ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.DeviceSettingsDto::OSVersion()' is null.");

        public int AppBuildNumber { get; }

        public string AppVersion => _appVersion ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.DeviceSettingsDto::AppVersion()' is null.");

        public UtcTime FirstLaunchCurrentAppVersion => _firstLaunchCurrentAppVersion ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.DataTransferObjects.DeviceSettingsDto::FirstLaunchCurrentAppVersion()' is null.");

        /// <summary>
        /// The two previous-version values are the only ones that may be null, and they are stored
        /// without any check.
        /// </summary>
        public string PreviousAppVersion { get; }

        public int? PreviousAppBuildNumber { get; }

        public string DeviceLanguage => _deviceLanguage ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.DeviceSettingsDto::DeviceLanguage()' is null.");

        public DeviceSettingsDto([NotNull] string deviceId, [NotNull] string deviceManufacturer,
                                 [NotNull] string deviceModelNumber, [NotNull] string deviceName,
                                 ApplicationPlatform platform, [NotNull] Version osVersion, int appBuildNumber,
                                 [NotNull] string appVersion, [NotNull] UtcTime firstLaunchCurrentAppVersion,
                                 [CanBeNull] string previousAppVersion, int? previousAppBuildNumber,
                                 [NotNull] string deviceLanguage)
        {
            if (deviceId == null)
                throw new ArgumentNullException(nameof(deviceId), "[NullGuard] deviceId is null.");
            if (deviceManufacturer == null)
                throw new ArgumentNullException(nameof(deviceManufacturer), "[NullGuard] deviceManufacturer is null.");
            if (deviceModelNumber == null)
                throw new ArgumentNullException(nameof(deviceModelNumber),
                    "[NullGuard] deviceModelNumber is null.");
            if (deviceName == null)
                throw new ArgumentNullException(nameof(deviceName), "[NullGuard] deviceName is null.");
            if (osVersion == null)
                throw new ArgumentNullException(nameof(osVersion), "[NullGuard] osVersion is null.");
            if (appVersion == null)
                throw new ArgumentNullException(nameof(appVersion), "[NullGuard] appVersion is null.");
            if (firstLaunchCurrentAppVersion == null)
                throw new ArgumentNullException(nameof(firstLaunchCurrentAppVersion),
                    "[NullGuard] firstLaunchCurrentAppVersion is null.");
            if (deviceLanguage == null)
                throw new ArgumentNullException(nameof(deviceLanguage), "[NullGuard] deviceLanguage is null.");

            // Each required string is wrapped in NonEmptyString and converted straight back to
            // string, so whatever NonEmptyString's constructor enforces applies before the field
            // is set.
            _deviceId = new NonEmptyString(deviceId);
            _deviceManufacturer = new NonEmptyString(deviceManufacturer);
            _deviceModelNumber = new NonEmptyString(deviceModelNumber);
            _deviceName = new NonEmptyString(deviceName);
            Platform = platform;
            // Only the text form of the Version is kept: new Version(14, 2) is stored as "14.2",
            // and its parts are no longer separately available.
            _osVersion = osVersion.ToString();
            AppBuildNumber = appBuildNumber;
            _appVersion = new NonEmptyString(appVersion);

            // The supplied time is replaced by UtcTime.Undefined when it is valid and falls on
            // year 1, month 1, day 1; any other value is kept as given.
            _firstLaunchCurrentAppVersion = SetFirstLaunchCurrentAppVersion(firstLaunchCurrentAppVersion);

            PreviousAppVersion = previousAppVersion;
            PreviousAppBuildNumber = previousAppBuildNumber;
            _deviceLanguage = new NonEmptyString(deviceLanguage);
            // The audit times start as UtcTime.Undefined and this constructor does not set Id, so
            // none of them holds a real value until UpdateIdCreatedAt is called.
            CreatedAt = UtcTime.Undefined;
            LastModified = UtcTime.Undefined;
        }

        /// <summary>
        /// Sets the inherited Id and both audit times in one step. The Guid is not checked, so
        /// Guid.Empty is accepted, while a null time throws ArgumentNullException before anything
        /// is changed.
        /// </summary>
        public void UpdateIdCreatedAt(Guid id, [NotNull] UtcTime createdAt, [NotNull] UtcTime lastModified)
        {
            if (createdAt == null)
                throw new ArgumentNullException(nameof(createdAt), "[NullGuard] createdAt is null.");
            if (lastModified == null)
                throw new ArgumentNullException(nameof(lastModified), "[NullGuard] lastModified is null.");

            Id = id;
            CreatedAt = createdAt;
            LastModified = lastModified;
        }

        /// <summary>
        /// The null test also maps null to Undefined, although the constructor has already rejected
        /// null. Example: a valid time on 0001-01-01 at 10:00 becomes Undefined, while a time on
        /// 0001-01-02, or an invalid time on 0001-01-01, is returned unchanged.
        /// </summary>
        [NotNull]
        private UtcTime SetFirstLaunchCurrentAppVersion([NotNull] UtcTime time)
        {
            if (time == null || (time.IsValid && time.Year == 1 && time.Month == 1 && time.Day == 1))
            {
                return UtcTime.Undefined;
            }

            return time;
        }
    }
}
