/*
 * Records where a synced change came from: the platform, the release version, the SDK version and
 * the internal build number. It is built at runtime from AppInformation, or by Json.NET through
 * the private constructor marked JsonConstructor. Equality compares all four values, and the hash
 * code combines the same four, so equal instances hash alike.
 */
using System;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support.AppVersioning;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NullGuard;
using SemVersion;

namespace AlviVel.Common.DataSync
{
    /// <summary>
    /// Encapsulation of version information relating to source of changes in a data sync
    /// </summary>
    public class DataSyncVersion : IEquatable<DataSyncVersion>
    {
        /// <summary>
        /// Backs ReleaseVersion and is read-only after construction.
        /// </summary>
        private readonly SemanticVersion _releaseVersion;
        /// <summary>
        /// Backs both SdkVersion and the obsolete CommonVersion, so the two always report the same
        /// value.
        /// </summary>
        private readonly SemanticVersion _commonVersion;

        /// <summary>
        /// AppBuildNumber becomes InternalVersion, and AppInformation.SdkVersion becomes the SDK
        /// version.
        /// </summary>
        public DataSyncVersion(AppInformation appInformation)
        {
            if (appInformation == null)
            {
                throw new ArgumentNullException(nameof(appInformation));
            }

            Platform = appInformation.ApplicationPlatform;
            _releaseVersion = appInformation.AppVersion;
            InternalVersion = appInformation.AppBuildNumber;
            _commonVersion = appInformation.SdkVersion;
        }

        /// <summary>
        /// Json.NET matches constructor parameters to JSON property names, so commonVersion is
        /// filled from the serialised CommonVersion value, which the obsolete property still emits
        /// because nothing excludes it from serialisation.
        /// </summary>
        [JsonConstructor]
        private DataSyncVersion(
            ApplicationPlatform platform,
            SemanticVersion releaseVersion,
            SemanticVersion commonVersion,
            int internalVersion)
        {
            Platform = platform;
            _releaseVersion = releaseVersion;
            InternalVersion = internalVersion;
            _commonVersion = commonVersion;
        }

        /// <summary>
        /// The <see cref="ApplicationPlatform"/> the change originated from
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ApplicationPlatform Platform { get; }

        /// <summary>
        /// The release version of the application the change originated from
        /// </summary>
        [JsonConverter(typeof(SemanticVersionJsonConverter))]
        [NotNull]
        public SemanticVersion ReleaseVersion => _releaseVersion;

        /// <summary>
        /// The AlviVel.Common.Platforms SDK version the change originated from. ***Only for use when adding occurrences.***
        /// </summary>
        [JsonConverter(typeof(SemanticVersionJsonConverter))]
        [NotNull]
        public SemanticVersion SdkVersion => _commonVersion;

        /// <summary>
        /// Returns SdkVersion. Being a public getter without JsonIgnore, it is still written out
        /// alongside SdkVersion.
        /// </summary>
        [Obsolete("Use SdkVersion")]
        [JsonConverter(typeof(SemanticVersionJsonConverter))]
        [NotNull]
        public SemanticVersion CommonVersion => SdkVersion;

        /// <summary>
        /// The internal version of the application that produced the data sync
        /// </summary>
        public int InternalVersion { get; }

        /// <summary>
        /// The static Equals(object, object) used for the versions copes with null on either side
        /// before calling the versions' own Equals.
        /// </summary>
        public bool Equals(DataSyncVersion other)
        {
            if (other == null)
            {
                return false;
            }
            
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Platform == other.Platform
                && Equals(ReleaseVersion, other.ReleaseVersion)
                && Equals(SdkVersion, other.SdkVersion)
                && InternalVersion == other.InternalVersion;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact runtime type, so an instance of a derived class never equals a
            // base instance through this overload.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((DataSyncVersion)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts from the platform's enum value and folds in each field by multiplying by
                // 397 and XOR-ing. For example, with platform value 0 the first step leaves just
                // the release version's hash.
                int hashCode = (int)Platform;
                hashCode = (hashCode * 397) ^ (ReleaseVersion != null ? ReleaseVersion.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SdkVersion != null ? SdkVersion.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ InternalVersion;

                return hashCode;
            }
        }
    }
}
