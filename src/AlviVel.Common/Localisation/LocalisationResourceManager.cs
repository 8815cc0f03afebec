/*
 * Looks up one string by building a resource set name from the configured namespace and the
 * identifier's file, then reading the key for the given culture from the configured assembly.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using AlviVel.Maybe;
using AlviVel.Common.Support.NullGuard;

namespace AlviVel.Common.Localisation
{
    public class LocalisationResourceManager : ILocalisationResourceManager
    {
        private readonly string _resourceNamespace;
        private readonly Assembly _assembly;

        public LocalisationResourceManager([NotNull] string resourceNamespace, [NotNull] Assembly assembly)
        {
            _resourceNamespace = resourceNamespace;
            _assembly = assembly;
        }

        /// <summary>
        /// Builds a new ResourceManager per call from namespace plus file, e.g.
        /// "AlviVel.Common.Localisation.Resources" + ".AwardsResources".
        /// </summary>
        public Maybe<string> GetLocalisation(ResourceIdentifier resourceIdentifier, CultureInfo culture)
        {
            var resourceSet = _resourceNamespace + "." + resourceIdentifier.File.Value;
            // No manager is cached, so each lookup constructs and loads one afresh.
            var manager = new ResourceManager(resourceSet, _assembly);
            try
            {
                return manager.GetString(resourceIdentifier.Key.Value, culture).ToMaybe();
            }
            catch (MissingManifestResourceException)
            {
                // An absent resource set becomes Nothing instead of an exception, which lets
                // callers choose their own fallback.
                return Maybe<string>.Nothing;
            }
        }
    }
}
