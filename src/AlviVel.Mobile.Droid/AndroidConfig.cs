using AlviVel.Mobile.DataAccess.Config;

namespace AlviVel.Mobile.Droid
{
    /// <summary>
    /// Reads the settings from the buildconfig.xml embedded beside this class; web content packaged
    /// with the app is served from the APK's assets.
    /// </summary>
    public class AndroidConfig : Config
    {
        public AndroidConfig() : base(typeof(AndroidConfig), "file:///android_asset/")
        {
        }
    }
}
