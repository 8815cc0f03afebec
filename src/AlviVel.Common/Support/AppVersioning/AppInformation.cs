/*
 * Captures the device version, app release version, app build number, SDK version and platform as
 * one read-only snapshot that can be written to JSON and read back. The public constructor builds
 * it from a live runtime version source. The private JSON constructor rebuilds it from stored
 * values. The alias attribute gives the type a fixed qualifier name for serialisation.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NullGuard;
using AlviVel.Common.DataSync;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Platform;
using SemVersion;

namespace AlviVel.Common.Support.AppVersioning
{
    [TypeQualifierAlias("AppInformation")]
    public class AppInformation
    {
        [NotNull]
        private readonly DeviceVersion deviceVersion;

        [NotNull]
        private readonly SemanticVersion appVersion;

        [NotNull]
        private readonly SemanticVersion sdkVersion;

        [NotNull]
        public DeviceVersion DeviceVersion => deviceVersion;

        /// <summary>
        /// SdkVersion uses the same converter, so both versions share one JSON form.
        /// </summary>
        [JsonConverter(typeof(SemanticVersionJsonConverter))]
        [NotNull]
        public SemanticVersion AppVersion => appVersion;
        
        public int AppBuildNumber { get; }

        [JsonConverter(typeof(SemanticVersionJsonConverter))]
        [NotNull]
        public SemanticVersion SdkVersion => sdkVersion;

        /// <summary>
        /// StringEnumConverter writes the platform as its name, not its number, so reordering the
        /// enum does not change stored values.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ApplicationPlatform ApplicationPlatform { get; }

        /// <summary>
        /// Newtonsoft calls this private constructor when deserialising, matching each parameter to
        /// the JSON property of the same name.
        /// </summary>
        [JsonConstructor]
        private AppInformation(DeviceVersion deviceVersion,
                               SemanticVersion appVersion,
                               int appBuildNumber,
                               SemanticVersion sdkVersion,
                               ApplicationPlatform applicationPlatform)
        {
            this.deviceVersion = deviceVersion;
            this.appVersion = appVersion;
            this.AppBuildNumber = appBuildNumber;
            this.sdkVersion = sdkVersion;
            this.ApplicationPlatform = applicationPlatform;
        }

        /// <summary>
        /// The release version, internal build number and platform all come from one runtime
        /// version source, so AppVersion and AppBuildNumber describe the same build.
        /// </summary>
        public AppInformation([NotNull] DeviceVersion deviceVersion,
                              [NotNull] IRuntimeVersion runTimeAppVersion,
                              [NotNull] SemanticVersion sdkVersion)
        {
            this.deviceVersion = deviceVersion;
            this.appVersion = runTimeAppVersion.GetReleaseVersion();
            this.AppBuildNumber = runTimeAppVersion.GetInternalVersion();
            this.sdkVersion = sdkVersion;
            this.ApplicationPlatform = runTimeAppVersion.Platform;
        }
    }
}
