using AlviVel.Mobile.UI.Services.Build;
using Xamarin.Essentials;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// The build number is the APK's versionCode and the build name its versionName.
    /// </summary>
    public class AndroidBuildInformation : IBuildInformation
    {
        public int GetBuildNumber()
        {
            return int.TryParse(AppInfo.BuildString, out var buildNumber) ? buildNumber : 0;
        }

        public string GetBuildName()
        {
            return AppInfo.VersionString;
        }
    }
}
