/*
 * Resolves localisation keys of the form File.Key through the resource manager. It tries the
 * device culture first and, when allowed, the invariant culture as a fallback. A key that does not
 * match the pattern, or that is found in no culture tried, is returned as itself, so callers
 * always get a string back. GetValues builds numbered keys on top of GetValueOrKey and collects
 * the entries that exist, without any fallback.
 */
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Interfaces.Connections.Localize;
using AlviVel.Mobile.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using AlviVel.Mobile.Services.Resources;

namespace AlviVel.Mobile.UI.Services.Localize
{
    public class LocalisationProvider : ILocalisationProvider
    {
        /// <summary>
        /// Requires exactly one dot with letters or digits on both sides, such as Food.Title.
        /// Because of this, SeparateFileAndKey always gets two parts.
        /// </summary>
        private static readonly Regex ResourceKeyFormat = new Regex(@"^[A-Za-z0-9]+\.[A-Za-z0-9]+$");
        private readonly ILogger _logger;
        private readonly IResourceManager _resourceManager;
        private readonly ICultureAccessor _cultureAccessor;

        public LocalisationProvider(ICultureAccessor cultureAccessor, IResourceManager resourceManager, ILogger logger)
        {
            // The logger may be null and is later used with ?., whereas the culture accessor and
            // the resource manager are required.
            _cultureAccessor = cultureAccessor ?? throw new ArgumentNullException();
            _logger = logger;
            _resourceManager = resourceManager ?? throw new ArgumentNullException();
        }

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
        /// For key Tips.Item and count 3 it looks up Tips.Item0, Tips.Item1 and Tips.Item2. A
        /// missing entry is skipped rather than ending the loop, and a count of 0 or less returns
        /// an empty list. Appending a digit keeps the key valid under the pattern.
        /// </summary>
        public IList<string> GetValues(string localisationKey, int count = 10)
        {
            var values = new List<string>();
            for (var i = 0; i < count; i++)
            {
                var fileAndKey = $"{localisationKey}{i}";
                var value = GetValueOrKey(fileAndKey, false);
                // A result equal to the requested key means the lookup failed, because
                // GetValueOrKey returns the key itself on a miss.
                if (!string.IsNullOrEmpty(value) && !value.Equals(fileAndKey))
                {
                    values.Add(value);
                }
            }

            return values;
        }

        private string Localise(string localisationKey, CultureInfo deviceCulture, bool useFallback)
        {
            var (fileName, key) = SeparateFileAndKey(localisationKey);
            var localisation = _resourceManager.GetStringOrNull(fileName, key, deviceCulture);

            if (!string.IsNullOrEmpty(localisation))
            {
                return localisation;
            }

            _logger?.Log(LogEntry.Debug(this, $"Key '{fileName}.{key}' was not found in resources for culture '{deviceCulture.Name}'."));
            // The fallback call passes useFallback false, so recursion stops after one
            // invariant-culture attempt, and the key itself is returned if that attempt also finds
            // nothing.
            return useFallback ? DefaultCultureLocalise(localisationKey) : localisationKey;
        }

        private string DefaultCultureLocalise(string localisationKey)
        {
            return Localise(localisationKey, CultureInfo.InvariantCulture, false);
        }

        private static (string fileName, string key) SeparateFileAndKey(string resourceFileAndKey)
        {
            var fileAndKeyArray = resourceFileAndKey?.Split('.') ?? new string[0];
            return (fileAndKeyArray[0], fileAndKeyArray[1]);
        }

        private bool IsValid(string key) => key != null && ResourceKeyFormat.IsMatch(key);
    }
}
