/*
 * Turns keys of the form File.Key into text for the device culture, and returns the key itself
 * when no text exists. GetValueOrKey checks the key's shape first. Localise then splits the key,
 * asks the resource manager for the current culture and, on a miss with fallback on, retries once
 * with the invariant culture. GetValues builds numbered keys from a prefix and keeps only those
 * that resolve to real text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using System.Collections.Generic;

using AlviVel.Mobile.Services.Resources;

namespace AlviVel.Mobile.Services.Localize
{
    public class LocalisationProvider : ILocalisationProvider
    {
        private readonly ILogger _logger;
        private readonly IResourceManager _resourceManager;
        private readonly ICultureAccessor _cultureAccessor;

        public LocalisationProvider(ICultureAccessor cultureAccessor, IResourceManager resourceManager, ILogger logger)
        {
            // Culture accessor and resource manager are required, but the logger may be null,
            // since Localise only logs through a null-conditional call.
            _cultureAccessor = cultureAccessor ?? throw new ArgumentNullException();
            _logger = logger;
            _resourceManager = resourceManager ?? throw new ArgumentNullException();
        }

        /// <summary>
        /// A null key, or one that is not exactly two alphanumeric parts joined by one dot, comes
        /// back unchanged, as "A.B.C" or "" would; this check also keeps SeparateFileAndKey from
        /// indexing a part that is not there.
        /// </summary>
        public string GetValueOrKey(string localisationKey, bool useFallback = true)
        {
            if (!IsValid(localisationKey))
            {
                return localisationKey;
            }

            var deviceCulture = _cultureAccessor.GetCurrentCulture();
            return Localise(localisationKey, deviceCulture, useFallback);
        }

        /// <summary>
        /// Probes prefix0 to prefix(count-1) without the invariant fallback, so prefix
        /// "MotivationalResources.AnyOver" with count 10 tries AnyOver0 to AnyOver9. A miss returns
        /// the key itself, which the equality test drops, so gaps in the numbering are skipped and
        /// the list may be empty.
        /// </summary>
        public IList<string> GetValues(string localisationKey, int count = 10)
        {
            List<string> localisedValues = new List<string>();

            for (int i = 0; i < count; i++)
            {
                string key = $"{localisationKey}{i}";
                string localisedLine = GetValueOrKey(key, false);

                if (!string.IsNullOrEmpty(localisedLine) && !localisedLine.Equals(key))
                {
                    localisedValues.Add(localisedLine);
                }
            }

            return localisedValues;
        }

        private string Localise(string localisationKey, CultureInfo deviceCulture, bool useFallback)
        {
            var (resourceFile, resourceKey) = SeparateFileAndKey(localisationKey);

            var localisedString = _resourceManager.GetStringOrNull(resourceFile, resourceKey, deviceCulture);
            if (!string.IsNullOrEmpty(localisedString))
            {
                return localisedString;
            }

            // Every miss is logged at debug level, so one key that needs the fallback can log
            // twice.
            _logger?.Log(LogEntry.Debug(this, $"Key '{resourceFile}.{resourceKey}' was not found in resources for culture '{deviceCulture.Name}'."));

            if (!useFallback)
            {
                return localisationKey;
            }

            return DefaultCultureLocalise(localisationKey);
        }

        private string DefaultCultureLocalise(string localisationKey)
        {
            // Passing false stops any further retry, so a miss here returns the original key.
            return Localise(localisationKey, CultureInfo.InvariantCulture, false);
        }

        private static (string resourceFile, string resourceKey) SeparateFileAndKey(string resourceFileAndKey)
        {
            var split = resourceFileAndKey?.Split('.') ?? new string[0];
            return (split[0], split[1]);
        }

        private bool IsValid(string key)
        {
            return key != null && ResourceKeyFormat.IsMatch(key);
        }
        
        static readonly Regex ResourceKeyFormat = new Regex("^[A-Za-z0-9]+\\.[A-Za-z0-9]+$");
    }
}
