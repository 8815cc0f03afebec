// Stands in for the Android head's AndroidConfig (AlviVel.Mobile.Droid): reads the buildconfig.xml embedded beside this class.
using System;
using AlviVel.Mobile.DataAccess.Config;

namespace AlviVel.Mobile.Headless
{
    /// <summary>
    /// The settings come from this project's buildconfig.xml (base URLs of the server stand-in on
    /// 127.0.0.1:5080); the ALVIVEL_SERVER setting (e.g. http://127.0.0.1:5123) points them at a stand-in
    /// on another port of this machine. Web content packaged with the app is looked up under the data folder.
    /// </summary>
    public class HeadlessConfig : Config, IConfig
    {
        private const string ConfiguredServer = "http://127.0.0.1:5080";

        public HeadlessConfig() : base(typeof(HeadlessConfig), HeadlessOptions.DataFolder)
        {
        }

        string IConfig.InsuranceApiBaseUrl => OnServer(InsuranceApiBaseUrl);
        string IConfig.ApiBaseUrl => OnServer(ApiBaseUrl);
        string IConfig.PackApiBaseUrl => OnServer(PackApiBaseUrl);
        string IConfig.LocationApiBaseUrl => OnServer(LocationApiBaseUrl);
        string IConfig.AuthBaseUrl => OnServer(AuthBaseUrl);
        string IConfig.AwardBaseUrl => OnServer(AwardBaseUrl);
        string IConfig.ActivityApiBaseUrl => OnServer(ActivityApiBaseUrl);
        string IConfig.HandlerBaseUrl => OnServer(HandlerBaseUrl);
        string IConfig.ServiceMessageStorageAccountBaseUrl => OnServer(ServiceMessageStorageAccountBaseUrl);
        string IConfig.IoTHubHostName => Server == null ? IoTHubHostName : new Uri(Server).Authority;

        private static string Server => Environment.GetEnvironmentVariable("ALVIVEL_SERVER")?.TrimEnd('/');

        private static string OnServer(string url) =>
            Server != null && url != null && url.StartsWith(ConfiguredServer) ? Server + url.Substring(ConfiguredServer.Length) : url;
    }
}
