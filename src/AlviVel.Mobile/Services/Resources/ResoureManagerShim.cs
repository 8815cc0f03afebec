using System.Reflection;
using System.Resources;
using AlviVel.Common.Logging;

namespace AlviVel.Mobile.Services.Resources
{
    /// <inheritdoc cref="ResourceManager"/>
    public class ResoureManagerShim : IResourceManager
    {
        private const string ResourceNamespace = "AlviVel.Mobile.Resources.";

        private readonly ILogger _logger;
        
        /// <summary>
        /// See interface.
        /// </summary>
        public ResoureManagerShim(ILogger logger)
        {
            _logger = logger;
        }
        
        /// <summary>
        /// Looks up a localized string in the given resource class, or returns null if the resource file is missing.
        /// </summary>
        public string GetStringOrNull(string resourceClassname, string resourceKey, System.Globalization.CultureInfo culture)
        {
            // A new manager is built on every call; the resource base name is the namespace prefix
            // plus the class name, looked up in this assembly.
            var resourceManager = new ResourceManager($"{ResourceNamespace}{resourceClassname}", typeof(ResoureManagerShim).GetTypeInfo().Assembly);
            var resourceValue = (string) null;

            try
            {
                // A missing key returns null without throwing; only a missing resource file
                // reaches the catch below.
                resourceValue = resourceManager.GetString(resourceKey, culture);
            }
            catch (MissingManifestResourceException)
            {
                // The logger may be null, in which case nothing is logged and null is returned.
                _logger?.Log(LogEntry.Debug(this, $"Resource file '{ResourceNamespace}{resourceClassname}' was not found."));
            }
     
            return resourceValue;
        }
    }
}
