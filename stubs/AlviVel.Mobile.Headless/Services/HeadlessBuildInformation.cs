// Stands in for the Android head's AndroidBuildInformation (AlviVel.Mobile.Droid): build name and number from this program's assembly version.
using System;
using AlviVel.Mobile.UI.Services.Build;

namespace AlviVel.Mobile.Headless.Services
{
    /// <summary>
    /// Version 1.0.0.1 gives build name "1.0.0" (the APK's versionName) and build number 1 (its versionCode).
    /// </summary>
    public class HeadlessBuildInformation : IBuildInformation
    {
        private static readonly Version Version = typeof(HeadlessBuildInformation).Assembly.GetName().Version ?? new Version(1, 0, 0, 0);

        public int GetBuildNumber() => Math.Max(Version.Revision, 0);

        public string GetBuildName() => $"{Version.Major}.{Version.Minor}.{Math.Max(Version.Build, 0)}";
    }
}
