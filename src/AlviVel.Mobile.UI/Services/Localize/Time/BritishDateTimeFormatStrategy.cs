/*
 * Default strategy fixed to the en-GB culture, with times shown in 12-hour form plus the culture's
 * AM or PM designator.
 */
using System.Globalization;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.Services.Localize.Time
{
    public class BritishDateTimeFormatStrategy : DefaultDateTimeFormatStrategy
    {
        public BritishDateTimeFormatStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ILogger logger) :
            base(new CultureInfo("en-GB"), timeNow, platformTimeZone, logger)
        {
        }

        protected override string TimeOnlyFormat => "h:mm tt";
    }
}
