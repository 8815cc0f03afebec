using System.Globalization;
using System.Resources;

namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The localised strings of uploading fetched monitor data, read from SynchronousFetchUploadResources.resx.
    /// </summary>
    public static class SynchronousFetchUploadResources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("AlviVel.Mobile.UI.Resources.SynchronousFetchUploadResources", typeof(SynchronousFetchUploadResources).Assembly);

        /// <summary>
        /// The culture to look strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string PendingUploadButton => ResourceManager.GetString(nameof(PendingUploadButton), Culture);

        public static string PendingUploadMessage => ResourceManager.GetString(nameof(PendingUploadMessage), Culture);

        public static string UnreachableCloudDescription => ResourceManager.GetString(nameof(UnreachableCloudDescription), Culture);

        public static string UnreachableCloudTitle => ResourceManager.GetString(nameof(UnreachableCloudTitle), Culture);

        public static string Uploading => ResourceManager.GetString(nameof(Uploading), Culture);
    }
}
