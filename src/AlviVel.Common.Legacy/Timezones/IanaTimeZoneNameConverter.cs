/*
 * Maps a time zone name to a Windows time zone name by looking it up in a read-only repository,
 * which is injected or defaults to TimeZoneRepository. Each method rejects null or empty input
 * before any lookup. Each method then relies on GetById returning an empty map, not null, for an
 * unknown name. ConvertTimeZoneName throws when there is no match, while TryConvertTimeZoneName
 * reports the result through its return value and an out string.
 */
using System;
using System.Linq;
using AlviVel.Common.Legacy.Storage;

namespace AlviVel.Common.Legacy.Timezones {
	public class IanaTimeZoneNameConverter : ITimeZoneNameConverter {
		private readonly IReadOnlyRepository<TimeZoneNameMap , string> _timeZoneReadOnlyRepository;

		public IanaTimeZoneNameConverter() : this(new TimeZoneRepository()) {
		}

		public IanaTimeZoneNameConverter(IReadOnlyRepository<TimeZoneNameMap , string> timeZoneReadOnlyRepository) {
			this._timeZoneReadOnlyRepository = timeZoneReadOnlyRepository;
		}

		public bool IsConvertableTimeZoneName(string timeZoneName) {
			if(string.IsNullOrEmpty(timeZoneName)) return false;
			var map = this._timeZoneReadOnlyRepository.GetById(timeZoneName);
			// The default repository's GetById also matches Windows names, so this check on Iana
			// makes an input like "UTC" return false here, even though the convert methods accept
			// it.
			return !map.Empty && map.Iana.Contains(timeZoneName);
		}

		public string ConvertTimeZoneName(string timeZoneName) {
			// An empty string also gets ArgumentNullException here, not ArgumentException.
			if(string.IsNullOrEmpty(timeZoneName)) throw new ArgumentNullException(nameof(timeZoneName));
			var map = this._timeZoneReadOnlyRepository.GetById(timeZoneName);
			if(map.Empty) throw new TimeZoneNameConversionException(timeZoneName);
			return map.Windows;
		}

		public bool TryConvertTimeZoneName(string timeZoneName , out string windows) {
			if(string.IsNullOrEmpty(timeZoneName)) {
				windows = string.Empty;
				return false;
			} else {
				var map = this._timeZoneReadOnlyRepository.GetById(timeZoneName);
				var containsKey = !map.Empty;
				windows = containsKey ? map.Windows : string.Empty;
				return containsKey;
			}
		}
	}
}
