/*
 * The real clock reads DateTime.UtcNow on every call and derives LocalNow and DateNow from it. It
 * also exposes the machine's local zone and the UK zone, picking the Windows id or the IANA id by
 * OS.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

namespace AlviVel.Common.Time
{
    public class PlatformTime : ITimeNow, IPlatformTimeZone
    {
        public UtcTime UtcNow => new UtcTime(DateTime.UtcNow);

        public TimeZoneInfo PlatformTimeZone => TimeZoneInfo.Local;

        public LocalTime LocalNow(TimeZoneInfo timeZoneInfo)
        {
            return new LocalTime(UtcNow, timeZoneInfo);
        }

        public Date DateNow(TimeZoneInfo timeZoneInfo)
        {
            return LocalNow(timeZoneInfo).Date;
        }

        public static string GmtTimeZoneName
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return "GMT Standard Time";
                }

                return "Europe/London";
            }
        }

        /// <summary>
        /// FindSystemTimeZoneById throws when the zone id is not installed on the machine.
        /// </summary>
        public static TimeZoneInfo GmtTimeZoneInfo => TimeZoneInfo.FindSystemTimeZoneById(GmtTimeZoneName);
    }
}
