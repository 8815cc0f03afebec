/*
 * Immutable record of the platform a client runs on, together with its device model and operating
 * system version. Both strings are required to be non-null.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Platform;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias(nameof(DeviceVersion))]
    public class DeviceVersion
    {
        private readonly string deviceModel;
        private readonly string operatingSystemVersion;

        /// <summary>
        /// Platform is an enum value type, so it needs no null check.
        /// </summary>
        public DeviceVersion(ApplicationPlatform platform, string deviceModel, string operatingSystemVersion)
        {
            if (deviceModel == null) { throw new ArgumentNullException(nameof(deviceModel)); }

            if (operatingSystemVersion == null) { throw new ArgumentNullException(nameof(operatingSystemVersion)); }

            Platform = platform;
            this.deviceModel = deviceModel;
            this.operatingSystemVersion = operatingSystemVersion;
        }

        /// <summary>
        /// Serialised as the enum member's name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ApplicationPlatform Platform { get; }

        public string DeviceModel => deviceModel;

        public string OperatingSystemVersion => operatingSystemVersion;
    }
}
