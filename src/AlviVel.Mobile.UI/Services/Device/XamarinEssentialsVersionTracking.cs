/*
 * Forwards each call to Xamarin.Essentials VersionTracking, so its version and build values can be
 * used through IVersionTracking. Track records the current version and build; the first-launch
 * flags and previous values are only meaningful once Track has been called on startup.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Mobile.Connections.Version;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Device
{
    public class XamarinEssentialsVersionTracking : IVersionTracking
    {
        public void Track() => VersionTracking.Track();

        public bool IsFirstLaunchEver() => VersionTracking.IsFirstLaunchEver;

        public bool IsFirstLaunchForCurrentVersion() => VersionTracking.IsFirstLaunchForCurrentVersion;

        public bool IsFirstLaunchForCurrentBuild() => VersionTracking.IsFirstLaunchForCurrentBuild;

        public bool IsFirstLaunchForVersion(string version) => VersionTracking.IsFirstLaunchForVersion(version);

        public bool IsFirstLaunchForBuild(string build) => VersionTracking.IsFirstLaunchForBuild(build);

        public string GetCurrentVersion() => VersionTracking.CurrentVersion;

        public string GetCurrentBuild() => VersionTracking.CurrentBuild;

        public string GetPreviousVersion() => VersionTracking.PreviousVersion;

        public string GetPreviousBuild() => VersionTracking.PreviousBuild;

        public string GetFirstInstalledVersion() => VersionTracking.FirstInstalledVersion;

        public string GetFirstInstalledBuild() => VersionTracking.FirstInstalledBuild;

        /// <summary>
        /// ToList copies the history, so callers get a list they can change without touching the
        /// tracked data.
        /// </summary>
        public List<string> GetVersionHistory() => VersionTracking.VersionHistory.ToList();

        public List<string> GetBuildHistory() => VersionTracking.BuildHistory.ToList();
    }
}
