/*
 * Maps a locale string to a CultureInfo using a case-insensitive table of every named culture on
 * the platform. A null or unknown locale gives UserSettings.FallbackCulture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NullGuard;
using AlviVel.Common.Domain;

namespace AlviVel.Common.Localisation.Culture
{
    public class CultureInfoProvider : ICultureInfoProvider
    {
        public CultureInfo GetCulture([AllowNull] string locale)
        {
            // For example "en-gb" finds en-GB because of the OrdinalIgnoreCase comparer, while
            // "xx" falls back.
            return locale != null && _allCultures.TryGetValue(locale, out CultureInfo result)
                ? result
                : UserSettings.FallbackCulture;
        }

        /// <summary>
        /// Built once when the type is initialised. The invariant culture is dropped because its
        /// Name is empty.
        /// </summary>
        private static readonly Dictionary<string, CultureInfo> _allCultures =
            CultureInfo.GetCultures(CultureTypes.AllCultures)
                .Where(c => !string.IsNullOrEmpty(c.Name))
                .ToDictionary(c => c.Name, c => c, StringComparer.OrdinalIgnoreCase);
    }
}
