using System;
using System.Collections.Generic;
using System.Linq;
using SemVersion;

namespace AlviVel.Mobile.Connections.Version
{
    /// <summary>
    /// Keeps track of app versions and builds.
    /// </summary>
    public abstract class VersionTrackingBase : IVersionTracking
    {
        /// <summary>
        /// Must run before any of the properties below are read, because they reflect what Init
        /// recorded.
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// Returns if this is the first time the user has run this app.
        /// </summary>
        public abstract bool IsFirstLaunchEver
        {
            get;
            // Subclasses set this from their stored launch history.
            protected set;
        }

        /// <summary>
        /// Returns if this is the first time the user has run this version of the app.
        /// </summary>
        public abstract bool IsFirstLaunchForVersion
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns if this is the first time the user has run this app build.
        /// </summary>
        public abstract bool IsFirstLaunchForBuild
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the current version of the app.
        /// </summary>
        public abstract string CurrentVersion
        {
            get;
        }

        /// <summary>
        /// Returns the current build of the app.
        /// </summary>
        public abstract string CurrentBuild
        {
            get;
        }

        /// <summary>
        /// Returns the previous version of the app.
        /// </summary>
        /// <value>The previous version.</value>
        public abstract string PreviousVersion
        {
            get;
        }

        /// <summary>
        /// Returns the previous app build.
        /// </summary>
        /// <value>The previous build.</value>
        public abstract string PreviousBuild
        {
            get;
        }

        /// <summary>
        /// Returns the very first installed version of this app.
        /// </summary>
        /// <value>The first installed version.</value>
        public abstract string FirstInstalledVersion
        {
            get;
        }

        /// <summary>
        /// Returns the very first installed app build of this app.
        /// </summary>
        /// <value>The first installed build.</value>
        public abstract string FirstInstalledBuild
        {
            get;
        }

        /// <summary>
        /// Returns a <see cref="T:System.Collections.Generic.List`1" /> of versions that the user has had installed.
        /// </summary>
        /// <value>The version history.</value>
        public abstract List<string> VersionHistory
        {
            get;
        }

        /// <summary>
        /// Returns a <see cref="T:System.Collections.Generic.List`1" /> of builds that the user has had installed.
        /// </summary>
        /// <value>The builds history.</value>
        public abstract List<string> BuildHistory
        {
            get;
        }

        /// <summary>
        /// Compares the provided version to the history to see if its the first time this version has been installed.
        /// </summary>
        /// <returns><c>true</c>, if launch for version was returned, <c>false</c> otherwise.</returns>
        /// <param name="version">Version.</param>
        public abstract bool FirstLaunchForVersion(string version);

        /// <summary>
        /// Compares the provided build to the history to see if its the first time this build has been installed.
        /// </summary>
        /// <returns><c>true</c>, if launch for build was returned, <c>false</c> otherwise.</returns>
        /// <param name="build">Build.</param>
        public abstract bool FirstLaunchForBuild(string build);

        /// <summary>
        /// Performs an <see cref="T:System.Action"/> code block if this is the first time this version has been run.
        /// </summary>
        /// <param name="version">Version.</param>
        /// <param name="block">Block.</param>
        public abstract void OnFirstLaunchOfVersion(string version, Action block);

        /// <summary>
        /// Performs an <see cref="T:System.Action"/> code block if this is the first time this build has been run.
        /// </summary>
        /// <param name="build">Build.</param>
        /// <param name="block">Block.</param>
        public abstract void OnFirstLaunchOfBuild(string build, Action block);

        void IVersionTracking.Track() => Init();
        bool IVersionTracking.IsFirstLaunchEver() => IsFirstLaunchEver;
        bool IVersionTracking.IsFirstLaunchForCurrentVersion() => IsFirstLaunchForVersion;
        bool IVersionTracking.IsFirstLaunchForCurrentBuild() => IsFirstLaunchForBuild;
        bool IVersionTracking.IsFirstLaunchForVersion(string version) => FirstLaunchForVersion(version);
        bool IVersionTracking.IsFirstLaunchForBuild(string build) => FirstLaunchForBuild(build);
        string IVersionTracking.GetCurrentVersion() => CurrentVersion;
        string IVersionTracking.GetCurrentBuild() => CurrentBuild;
        string IVersionTracking.GetPreviousVersion() => PreviousVersion;
        string IVersionTracking.GetPreviousBuild() => PreviousBuild;
        string IVersionTracking.GetFirstInstalledVersion() => FirstInstalledVersion;
        string IVersionTracking.GetFirstInstalledBuild() => FirstInstalledBuild;
        List<string> IVersionTracking.GetVersionHistory() => VersionHistory;
        List<string> IVersionTracking.GetBuildHistory() => BuildHistory;

        /// <summary>
        /// Returns if this is the first launch of a new major/minor version of the app.
        /// </summary>
        public bool IsFirstLaunchForFeatureVersion => FirstLaunchForFeatureVersion(CurrentVersion);

        /// <summary>
        /// Compares the provided version to the history to see if its the first time a version with the same major and minor numbers has been installed.
        /// </summary>
        public bool FirstLaunchForFeatureVersion(string comparisonVersionString)
        {
            // Any version launched before cannot start a new feature version, so the history scan
            // is skipped.
            if (!IsFirstLaunchForVersion)
            {
                return false;
            }

            // Holds every parsed history entry except the version being checked.
            var versions = new List<SemanticVersion>();
            // Parse throws if the version being checked is not a valid semantic version. Unlike
            // the history entries, it is never skipped.
            var comparisonVersion = SemanticVersion.Parse(comparisonVersionString);

            foreach (var version in VersionHistory)
            {
                // History entries that are not semantic versions are ignored, so they can never
                // count as an earlier feature version.
                if (!SemanticVersion.TryParse(version, out var v))
                {
                    continue;
                }

                // The current version is already in the history on its first launch, so it is
                // excluded here. Otherwise it would always match itself and the result would
                // always be false.
                if (comparisonVersion.Equals(v))
                {
                    continue;
                }

                versions.Add(v);
            }

            // True only when no other installed version shares major and minor. With version 2.3.1
            // and history {2.2.5, 2.3.1}, the result is true. Adding 2.3.0 to the history makes it
            // false, because patch differences do not count.
            return versions.Any(x => x.Major == comparisonVersion.Major && x.Minor == comparisonVersion.Minor) == false;
        }
    }
}
