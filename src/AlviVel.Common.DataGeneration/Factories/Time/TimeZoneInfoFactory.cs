/*
 * Returns the UK time zone using the id form the host understands: the PlatformGmt id on Windows,
 * and the IANA id Europe/London on other systems, whose zone data uses IANA names.
 */
using System;
using System.Runtime.InteropServices;
using AlviVel.Common.Timezone;

namespace AlviVel.Common.DataGeneration.Factories.Time
{
    public static class TimeZoneInfoFactory
    {
        public static TimeZoneInfo GmtStandardTime =>
            TimeZoneInfo.FindSystemTimeZoneById(
                                                RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                                                    ? (string)TimeZoneRepository.PlatformGmt
                                                    : "Europe/London");
    }
}
