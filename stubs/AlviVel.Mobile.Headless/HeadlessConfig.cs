// Stands in for the Android head's AndroidConfig (021): reads the buildconfig.xml embedded beside this class.
using AlviVel.Mobile.DataAccess.Config;

namespace AlviVel.Mobile.Headless
{
    /// <summary>
    /// The settings come from this project's buildconfig.xml (base URLs of the server stand-in on
    /// 127.0.0.1); web content packaged with the app is looked up under the data folder.
    /// </summary>
    public class HeadlessConfig : Config
    {
        public HeadlessConfig() : base(typeof(HeadlessConfig), HeadlessOptions.DataFolder)
        {
        }
    }
}
