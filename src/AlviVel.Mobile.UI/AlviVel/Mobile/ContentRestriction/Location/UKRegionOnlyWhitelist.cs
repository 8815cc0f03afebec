using System;

namespace AlviVel.Mobile.ContentRestriction.Location
{
    /// <summary>
    /// Allows the United Kingdom only. Its ISO 3166 code is "GB"; the comparison ignores case.
    /// </summary>
    public class UKRegionOnlyWhitelist : IRegionWhitelist
    {
        private const string UnitedKingdom = "GB";

        public bool Contains(string twoLetterCountryCode)
        {
            return string.Equals(twoLetterCountryCode?.Trim(), UnitedKingdom, StringComparison.OrdinalIgnoreCase);
        }
    }
}
