/*
 * Adds feature-version logic on top of abstract version tracking. A launch counts as the first for
 * a feature version when it is the first launch of this exact version and no other recorded
 * version shares its major and minor numbers. Subclasses supply the version history, the current
 * version and the launch flags. IsFirstLaunchForFeatureVersion applies the check to the current
 * version.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Mobile.Services.Version
{
    /// <inheritdoc cref="IVersionTracking"/>
    public abstract class VersionTrackingBase : IVersionTracking
    {
        /// <inheritdoc cref="IVersionTracking.IsFirstLaunchForFeatureVersion"/>
        public bool IsFirstLaunchForFeatureVersion => FirstLaunchForFeatureVersion(CurrentVersion);

        /// <inheritdoc cref="IVersionTracking.FirstLaunchForFeatureVersion"/>
        public bool FirstLaunchForFeatureVersion(string comparisonVersionString)
        {
            // This gate reads the current version's flag even when a different comparison string
            // is passed in.
            if (!IsFirstLaunchForVersion)
            {
                return false;
            }

            var previousVersions = new List<System.Version>();
            // Parse throws on a null or malformed comparison string. History entries, by contrast,
            // go through TryParse below.
            var comparisonVersion = System.Version.Parse(comparisonVersionString);

            foreach (var versionString in VersionHistory)
            {
                // Unparseable history entries are skipped silently.
                var parsed = System.Version.TryParse(versionString, out var version);
                // An entry equal to the comparison version is left out so it does not count
                // against itself. Equality includes component count, so "2.3" and "2.3.0" differ
                // here.
                if (parsed && !comparisonVersion.Equals(version))
                {
                    previousVersions.Add(version);
                }
            }

            // For comparison 2.3.1 with history 2.3.0 and 2.3.1, the list keeps 2.3.0, which
            // shares 2.3, so the result is false. With history 2.2.5 and 2.3.1, the result is
            // true.
            return !previousVersions.Any(x => x.Major == comparisonVersion.Major && x.Minor == comparisonVersion.Minor);
        }

        /// <inheritdoc cref="IVersionTracking.Init"/>
        public abstract void Init();

        /// <inheritdoc cref="IVersionTracking.IsFirstLaunchEver"/>
        public abstract bool IsFirstLaunchEver { get; protected set; }

        /// <inheritdoc cref="IVersionTracking.IsFirstLaunchForVersion"/>
        public abstract bool IsFirstLaunchForVersion { get; protected set; }

        /// <inheritdoc cref="IVersionTracking.IsFirstLaunchForBuild"/>
        public abstract bool IsFirstLaunchForBuild { get; protected set; }

        /// <inheritdoc cref="IVersionTracking.CurrentVersion"/>
        public abstract string CurrentVersion { get; }

        /// <inheritdoc cref="IVersionTracking.CurrentBuild"/>
        public abstract string CurrentBuild { get; }

        /// <inheritdoc cref="IVersionTracking.PreviousVersion"/>
        public abstract string PreviousVersion { get; }

        /// <inheritdoc cref="IVersionTracking.PreviousBuild"/>
        public abstract string PreviousBuild { get; }

        /// <inheritdoc cref="IVersionTracking.FirstInstalledVersion"/>
        public abstract string FirstInstalledVersion { get; }

        /// <inheritdoc cref="IVersionTracking.FirstInstalledBuild"/>
        public abstract string FirstInstalledBuild { get; }

        /// <inheritdoc cref="IVersionTracking.VersionHistory"/>
        public abstract List<string> VersionHistory { get; }

        /// <inheritdoc cref="IVersionTracking.BuildHistory"/>
        public abstract List<string> BuildHistory { get; }

        /// <inheritdoc cref="IVersionTracking.FirstLaunchForVersion"/>
        public abstract bool FirstLaunchForVersion(string version);

        /// <inheritdoc cref="IVersionTracking.FirstLaunchForBuild"/>
        public abstract bool FirstLaunchForBuild(string build);

        /// <inheritdoc cref="IVersionTracking.OnFirstLaunchOfVersion"/>
        public abstract void OnFirstLaunchOfVersion(string version, Action block);

        /// <inheritdoc cref="IVersionTracking.OnFirstLaunchOfBuild"/>
        public abstract void OnFirstLaunchOfBuild(string build, Action block);
    }
}
