/*
 * Formats with the en-GB culture but replaces the time-only pattern with a 12-hour clock, so 14:05
 * shows as 2:05 followed by the culture's PM designator.
 */
using System.Globalization;

using AlviVel.Common.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Services.Localize.Time
{
    public class BritishDateTimeFormatStrategy : DefaultDateTimeFormatStrategy
    {
        public BritishDateTimeFormatStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ILogger logger) : base(new CultureInfo("en-GB"), timeNow, platformTimeZone, logger)
        {
        }

        protected override string TimeOnlyFormat => "h:mm tt";
    }
}
