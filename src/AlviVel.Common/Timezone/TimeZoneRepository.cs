using System;
using System.Runtime.InteropServices;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;
using LegacyTimeZoneRepository = AlviVel.Common.Legacy.Timezones.TimeZoneRepository;

namespace AlviVel.Common.Timezone
{
    /// <summary>
    /// Windows to IANA time zone names, read from the legacy table; a name of either style finds
    /// its row.
    /// </summary>
    public sealed class TimeZoneRepository : ISpecifiedIdReadableRepository<string, TimeZoneNameMap>
    {
        public static TimeZoneName IanaEuropeLondon { get; } = new TimeZoneName("Europe/London");

        /// <summary>
        /// The UK zone under the name this platform's TimeZoneInfo knows it by.
        /// </summary>
        public static TimeZoneName PlatformGmt { get; } = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
            ? new TimeZoneName("GMT Standard Time")
            : IanaEuropeLondon;

        private readonly LegacyTimeZoneRepository _legacyRepository = new LegacyTimeZoneRepository();

        public Maybe<TimeZoneNameMap> FindById(string id)
        {
            if (id == null) throw new ArgumentNullException(nameof(id));

            var legacyMap = _legacyRepository.GetById(id);
            return legacyMap.Empty
                ? Maybe<TimeZoneNameMap>.Nothing
                : new TimeZoneNameMap(legacyMap.Windows, legacyMap.Iana).ToMaybe();
        }
    }
}
