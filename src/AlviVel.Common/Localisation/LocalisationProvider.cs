/*
 * Resolves resource strings and a distance unit for the culture the accessor reports, reading text
 * through the injected resource manager. Single lookups fall back to the "File.Key" identifier
 * text when nothing is found, while range lookups drop missing entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Common.Support.NullGuard;

namespace AlviVel.Common.Localisation
{
    public class LocalisationProvider : ILocalisationProvider
    {
        private readonly ILocalisationResourceManager _resourceManager;
        private readonly ICultureAccessor _cultureAccessor;

        public LocalisationProvider([NotNull] ILocalisationResourceManager resourceManager, [NotNull] ICultureAccessor cultureAccessor)
        {
            _resourceManager = resourceManager;
            _cultureAccessor = cultureAccessor;
        }

        /// <summary>
        /// The culture is read on every call, so a culture change applies to the next lookup.
        /// </summary>
        public string Localise([NotNull] ResourceIdentifier resourceIdentifier)
        {
            var cultureInfo = _cultureAccessor.GetCurrentCulture();

            return _resourceManager.GetLocalisation(resourceIdentifier, cultureInfo).OrElse(resourceIdentifier.Combined);
        }

        public IList<string> LocaliseRange([NotNull] ResourceIdentifier baseIdentifier, int maxCount)
        {
            List<string> localisedItems = new List<string>();
            var cultureInfo = _cultureAccessor.GetCurrentCulture();
            // Probes indices 0 to maxCount-1 and skips absent entries: with only Tip0 and Tip2
            // present, two items come back and list positions stop matching indices. A zero or
            // negative maxCount gives an empty list.
            for (int i = 0; i < maxCount; i++)
            {
                ResourceIdentifier indexedIdentifier = baseIdentifier.WithIndex(i);
                Maybe<string> localisedItem = _resourceManager.GetLocalisation(indexedIdentifier, cultureInfo);
                if (localisedItem.HasValue)
                {
                    localisedItems.Add(localisedItem.Value);
                }
            }

            return localisedItems;
        }

        public DistanceUnit DistanceUnit
        {
            get
            {
                var cultureName = _cultureAccessor.GetCurrentCulture().Name;
                var isMetric = ParseRegionWithFallback(cultureName).IsMetric;
                // Kilometres come only from metric regions, except "en-GB", which stays on miles;
                // "de-DE" gives Kilometre and "en-US" gives Mile.
                return isMetric && !cultureName.Equals("en-GB") ? DistanceUnit.Kilometre : DistanceUnit.Mile;
            }
        }

        private static RegionInfo ParseRegionWithFallback(string name)
        {
            try
            {
                // Names with no region, such as the neutral "fr", make RegionInfo throw
                // ArgumentException, and the current region is used instead.
                return new RegionInfo(name);
            }
            catch (ArgumentException)
            {
                return RegionInfo.CurrentRegion;
            }
        }
    }
}
