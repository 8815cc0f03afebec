/*
 * Picks the date and time formatting strategy from the current culture's two-letter language code.
 * Every English culture gets the en-GB strategy and Russian gets the Russian one. Any other
 * language gets the default strategy built on the current culture itself. A new strategy is
 * created on each call.
 */
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using System.Globalization;

namespace AlviVel.Mobile.UI.Services.Localize.Time
{
    public static class DateTimeFormatStrategy
    {
        public static IDateTimeFormatStrategy Select(
            ICultureAccessor cultureAccessor,
            ITimeNow timeNow,
            IPlatformTimeZone platformTimeZone,
            ILogger logger)
        {
            var culture = cultureAccessor.GetCurrentCulture();

            return culture.TwoLetterISOLanguageName switch
            {
                "en" => new BritishDateTimeFormatStrategy(timeNow, platformTimeZone, logger),
                "ru" => new RussianDateTimeFormatStrategy(timeNow, platformTimeZone, logger),
                _ => GetDefaultStrategy(culture, timeNow, platformTimeZone, logger),
            };
        }

        public static IDateTimeFormatStrategy GetDefaultStrategy(CultureInfo culture, ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ILogger logger)
        {
            return new DefaultDateTimeFormatStrategy(culture, timeNow, platformTimeZone, logger);
        }
    }
}
