using System.Globalization;
using System.Resources;

namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The localised strings of the checks made before a fetch (connection and server), read from GatekeeperResources.resx.
    /// </summary>
    public static class GatekeeperResources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("AlviVel.Mobile.UI.Resources.GatekeeperResources", typeof(GatekeeperResources).Assembly);

        /// <summary>
        /// The culture to look strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string CantReachCloudFooter => ResourceManager.GetString(nameof(CantReachCloudFooter), Culture);

        public static string CantReachCloudHeading => ResourceManager.GetString(nameof(CantReachCloudHeading), Culture);

        public static string CantReachCloudSubheading => ResourceManager.GetString(nameof(CantReachCloudSubheading), Culture);

        public static string OfflineFooter => ResourceManager.GetString(nameof(OfflineFooter), Culture);

        public static string OfflineHeading => ResourceManager.GetString(nameof(OfflineHeading), Culture);

        public static string OfflineSubheading => ResourceManager.GetString(nameof(OfflineSubheading), Culture);

        public static string PhoneOfflineSubheading => ResourceManager.GetString(nameof(PhoneOfflineSubheading), Culture);

        public static string ServerCheckHeading => ResourceManager.GetString(nameof(ServerCheckHeading), Culture);
    }
}
