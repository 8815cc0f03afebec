/*
 * Maps time zone names to Windows names using a repository of name maps, keyed by the name passed
 * in. Each method looks up one map by that name. The Is method also checks that the name is among
 * the map's IANA names. The Convert method throws when it finds no non-empty map. The Try method
 * reports the same outcome with a boolean and an empty output string instead of throwing.
 */
using System;
using System.Linq;
using AlviVel.Common.Legacy.Timezones;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Maybe;

namespace AlviVel.Common.Timezone
{
    public class IanaTimeZoneNameConverter : ITimeZoneNameConverter
    {
        private readonly ISpecifiedIdReadableRepository<string, TimeZoneNameMap> _timeZoneReadOnlyRepository;

        /// <summary>
        /// Uses a new TimeZoneRepository as the backing store when none is injected.
        /// </summary>
        public IanaTimeZoneNameConverter() : this(new TimeZoneRepository()) { }

        public IanaTimeZoneNameConverter(ISpecifiedIdReadableRepository<string, TimeZoneNameMap> timeZoneReadOnlyRepository)
        {
            if (timeZoneReadOnlyRepository == null)
                throw new ArgumentNullException(nameof(timeZoneReadOnlyRepository));

            _timeZoneReadOnlyRepository = timeZoneReadOnlyRepository;
        }

        public bool IsConvertibleTimeZoneName(string timeZoneName)
        {
            if (timeZoneName == null)
                throw new ArgumentNullException(nameof(timeZoneName));

            // Null was already rejected above, so this only catches the empty string, which counts
            // as not convertible.
            if (string.IsNullOrEmpty(timeZoneName))
                return false;

            var timeZoneNameMapMaybe = _timeZoneReadOnlyRepository.FindById(timeZoneName);
            return timeZoneNameMapMaybe.HasValue && timeZoneNameMapMaybe.Value.Iana.Contains(timeZoneName);
        }

        public string ConvertTimeZoneName(string timeZoneName)
        {
            // An empty name is rejected here with ArgumentNullException, the same as null.
            if (string.IsNullOrEmpty(timeZoneName))
                throw new ArgumentNullException(nameof(timeZoneName));

            Maybe<TimeZoneNameMap> timeZoneNameMapMaybe = _timeZoneReadOnlyRepository.FindById(timeZoneName);

            // A missing map and an empty map are both failures, so an empty map's blank Windows
            // name is never returned.
            if (!timeZoneNameMapMaybe.HasValue || timeZoneNameMapMaybe.Value.Empty)
                throw new TimeZoneNameConversionException(timeZoneName);

            return timeZoneNameMapMaybe.Value.Windows;
        }

        public bool TryConvertTimeZoneName(string timeZoneName, out string windows)
        {
            if (timeZoneName == null)
                throw new ArgumentNullException(nameof(timeZoneName));

            // Empty input gives false with windows set to the empty string, so the out value is
            // always assigned.
            if (string.IsNullOrEmpty(timeZoneName))
            {
                windows = string.Empty;
                return false;
            }

            var timeZoneNameMapMaybe = _timeZoneReadOnlyRepository.FindById(timeZoneName);

            if(timeZoneNameMapMaybe.HasValue && !timeZoneNameMapMaybe.Value.Empty)
            {
                windows = timeZoneNameMapMaybe.Value.Windows;
                return true;
            }

            windows = string.Empty;
            return false;
        }
    }
}
