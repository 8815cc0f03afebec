using System;

namespace AlviVel.Mobile.Utilities.TimeZoneProvider
{
    /// <summary>
    /// The device's IANA time zone, and time zones built from IANA names.
    /// </summary>
    public interface ITimeZoneProvider
    {
        /// <summary>
        /// Reads the device time zone; call once at start-up before LocalTimeZoneIdentifier.
        /// </summary>
        void Init();

        TimeZoneInfo CreateTimeZoneInfo(string timezoneIdentifier);

        string LocalTimeZoneIdentifier { get; }

        /// <summary>
        /// True when the device zone could not be used and a fallback zone was given instead.
        /// </summary>
        bool DidFallback { get; }
    }
}
