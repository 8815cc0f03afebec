using System;
using AlviVel.Mobile.Utilities.TimeZoneProvider;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// The local zone is Android's default zone id, which is an IANA name; an id that cannot be
    /// converted falls back to the base class's fallback zone.
    /// </summary>
    public class TimeZoneProvider : AlviVel.Mobile.Services.TimeZoneProvider.TimeZoneProviderBase, ITimeZoneProvider
    {
        public void Init()
        {
            InternalTimeZoneIdentifier = Java.Util.TimeZone.Default.ID;
        }

        public string LocalTimeZoneIdentifier => InternalTimeZoneIdentifier;

        /// <summary>
        /// .NET on Android reads the IANA zone database, so IANA names are found directly.
        /// </summary>
        public TimeZoneInfo CreateTimeZoneInfo(string timezoneIdentifier)
        {
            return TimeZoneInfo.FindSystemTimeZoneById(timezoneIdentifier);
        }
    }
}
