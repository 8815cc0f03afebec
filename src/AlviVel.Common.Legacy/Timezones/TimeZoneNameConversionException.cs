/*
 * The converter throws this exception when a name has no mapping, and its message quotes that
 * name.
 */
using System;

namespace AlviVel.Common.Legacy.Timezones {
	public class TimeZoneNameConversionException : Exception {
		public TimeZoneNameConversionException(string ianaStringRepresentation) 
			: base($"Unable to convert IANA '{ianaStringRepresentation}' to a valid windows name") {}
	}
}
