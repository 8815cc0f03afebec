using System.Collections.Generic;

namespace AlviVel.Mobile.Connections.Version
{
    /// <summary>
    /// Records app version and build history across launches, which the first-launch checks below
    /// depend on.
    /// </summary>
    public interface IVersionTracking
    {
        /// <summary>
        /// Must run on each startup, because the first-launch flags and the previous and history
        /// values only move on when Track is called.
        /// </summary>
        void Track();

        /// <summary>
        /// Check if this is the first launch using this install.
        /// </summary>
        /// <remarks>This will stay true until Track is called on a later app startup.</remarks>
        bool IsFirstLaunchEver();

        /// <summary>
        /// Check if this is the first launch for the current version
        /// </summary>
        /// <remarks>This will stay true until Track is called on a later app startup where the version has been updated</remarks>
        bool IsFirstLaunchForCurrentVersion();

        /// <summary>
        /// Check if this is the first launch for the current build
        /// </summary>
        /// <remarks>This will stay true until Track is called on a later app startup where the build has been updated</remarks>
        bool IsFirstLaunchForCurrentBuild();

        /// <summary>
        /// Check if this is the first launch for given version
        /// </summary>
        /// <remarks>This will stay true until Track is called on a later app startup where the version has been updated</remarks>
        bool IsFirstLaunchForVersion(string version);

        /// <summary>
        /// Check if this is the first launch for given build
        /// </summary>
        /// <remarks>This will stay true until Track is called on a later app startup where the build has been updated</remarks>
        bool IsFirstLaunchForBuild(string build);

        /// <summary>
        /// Version and build are tracked separately, so an update can change one without the other.
        /// </summary>
        string GetCurrentVersion();
        string GetCurrentBuild();

        /// <summary>
        /// Values from the launch before the last Track; these may be empty on a first launch ever.
        /// </summary>
        string GetPreviousVersion();
        string GetPreviousBuild();

        /// <summary>
        /// The version and build first seen on this install.
        /// </summary>
        string GetFirstInstalledVersion();
        string GetFirstInstalledBuild();

        /// <summary>
        /// Lists of every tracked version and build, one entry for each value recorded by Track.
        /// </summary>
        List<string> GetVersionHistory();
        List<string> GetBuildHistory();
    }
}
