// Stands in for the Android head's TimeZoneProvider (AlviVel.Mobile.Droid): the machine's local time zone, by its IANA name.
using System;
using AlviVel.Mobile.Utilities.TimeZoneProvider;

namespace AlviVel.Mobile.Headless.Services
{
    /// <summary>
    /// A zone id that cannot be converted falls back to the base class's fallback zone.
    /// </summary>
    public class HeadlessTimeZoneProvider : AlviVel.Mobile.Services.TimeZoneProvider.TimeZoneProviderBase, ITimeZoneProvider
    {
        public void Init()
        {
            var local = TimeZoneInfo.Local;
            InternalTimeZoneIdentifier = local.HasIanaId || !TimeZoneInfo.TryConvertWindowsIdToIanaId(local.Id, out var iana) ? local.Id : iana;
        }

        public string LocalTimeZoneIdentifier => InternalTimeZoneIdentifier;

        public TimeZoneInfo CreateTimeZoneInfo(string timezoneIdentifier) => TimeZoneInfo.FindSystemTimeZoneById(timezoneIdentifier);
    }
}
