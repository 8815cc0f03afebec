/*
 * Pairs one Windows time zone name with its IANA names. The constructor rejects null for either
 * part.
 */
using System;
using System.Linq;

namespace AlviVel.Common.Timezone
{
    public class TimeZoneNameMap
    {
        private readonly string _windowsName;
        private readonly string[] _ianaNames;
        public TimeZoneNameMap(string windowsName, string[] ianaNames)
        {
            _windowsName = windowsName ?? throw new ArgumentNullException(nameof(windowsName));
            _ianaNames = ianaNames ?? throw new ArgumentNullException(nameof(ianaNames));
        }

        /// <summary>
        /// True only for the exact empty string with zero IANA names, which is what CreateEmpty
        /// produces.
        /// </summary>
        public bool Empty => _windowsName == string.Empty && !_ianaNames.Any();

        public static TimeZoneNameMap CreateEmpty() => new TimeZoneNameMap(string.Empty, new string[] { });


        public string[] Iana => _ianaNames;
        public string Windows => _windowsName;

        /// <summary>
        /// The IANA part adds the array's reference-based hash, not a hash of its contents.
        /// </summary>
        public override int GetHashCode() => ((((17 * 23) + Windows.GetHashCode()) * 23) + Iana.GetHashCode());
    }
}
