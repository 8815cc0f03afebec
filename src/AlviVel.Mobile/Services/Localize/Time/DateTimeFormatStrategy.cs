/*
 * Picks a date and time formatter from the device culture's two-letter language code.
 */
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Services.Localize.Time
{
    public static class DateTimeFormatStrategy
    {
        public static IDateTimeFormatStrategy Select(ICultureAccessor cultureAccessor, ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ILogger logger)
        {
            var deviceCulture = cultureAccessor.GetCurrentCulture();
            // Because only the language is matched, every English culture, en-US included, gets
            // the en-GB based strategy, and every Russian culture gets the Russian one. All other
            // cultures go to GetDefaultStrategy with the device culture itself.
            switch (deviceCulture.TwoLetterISOLanguageName)
            {
                case "en":
                    return new BritishDateTimeFormatStrategy(timeNow, platformTimeZone, logger);

                case "ru":
                    return new RussianDateTimeFormatStrategy(timeNow, platformTimeZone, logger);
                
                default:
                    return GetDefaultStrategy(deviceCulture, timeNow, platformTimeZone, logger);
            }
        }

        public static IDateTimeFormatStrategy GetDefaultStrategy(System.Globalization.CultureInfo culture, ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ILogger logger)
        {
            return new DefaultDateTimeFormatStrategy(culture, timeNow, platformTimeZone, logger);
        }
    }
}
