/*
 * Looks up a localized string by resource class name and key in this assembly's embedded
 * resources, and returns null when nothing is found.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Resources;

namespace AlviVel.Mobile.UI.Services.Languages.Resources
{
    public class ResourceManagerShim : IResourceManager
    {
        private readonly ILogger _logger;
        private const string ResourceNamespace = "AlviVel.Mobile.UI.Resources.";

        public ResourceManagerShim(ILogger logger) 
            => _logger = logger;

        public string GetStringOrNull(string resourceClassname, string resourceKey, CultureInfo culture)
        {
            // The resource base name is the namespace prefix followed by the class name, e.g.
            // "AlviVel.Mobile.UI.Resources.CommonResources".
            var manager = new ResourceManager(ResourceNamespace + resourceClassname, typeof(ResourceManagerShim).GetTypeInfo().Assembly);

            string toReturn = null;
            // A missing resource file is logged and yields null; GetString also returns null for
            // an unknown key, and other exceptions propagate.
            try { toReturn = manager.GetString(resourceKey, culture); }
            catch (MissingManifestResourceException) { _logger?.Log(LogEntry.Debug(this, $"Resource file '{ResourceNamespace}{resourceClassname}' was not found.")); }
            
            return toReturn;
        }
    }
}
