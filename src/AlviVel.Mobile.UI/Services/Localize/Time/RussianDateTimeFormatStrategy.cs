/*
 * Formats with the ru culture. It replaces the one-versus-many plural rule for day, month and year
 * counts with a three-form rule based on the last one and two digits of the count.
 */
using System.Globalization;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Services.Localize.Time
{
    public class RussianDateTimeFormatStrategy : DefaultDateTimeFormatStrategy
    {
        public RussianDateTimeFormatStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ILogger logger) :
            base(new CultureInfo("ru"), timeNow, platformTimeZone, logger)
        {
        }

        public override string DaysString(int days)
        {
            return $"{days} {RussianPluralSelector(days, CommonResources.DateTimeExtensionsDay, CommonResources.DateTimeExtensionsDaysGenitiveSingular, CommonResources.DateTimeExtensionsDays)}";
        }

        public override string MonthsString(int months)
        {
            return $"{months} {RussianPluralSelector(months, CommonResources.DateTimeExtensionsMonth, CommonResources.DateTimeExtensionsMonthsGenitiveSingular, CommonResources.DateTimeExtensionsMonths)}";
        }

        public override string YearsString(int years)
        {
            return $"{years} {RussianPluralSelector(years, CommonResources.DateTimeExtensionsYear, CommonResources.DateTimeExtensionsYearsGenitiveSingular, CommonResources.DateTimeExtensionsYears)}";
        }

        /// <summary>
        /// Numbers ending in 0 or 5 to 9, and any number whose last two digits are 11 to 14, take
        /// the genitive plural. Other numbers ending in 1 take the singular, and those ending in 2
        /// to 4 take the genitive singular. For example, 1 and 21 give the singular, 3 and 22 give
        /// the genitive singular, and 12, 25 and 100 give the genitive plural.
        /// </summary>
        private static string RussianPluralSelector(int value, string singular, string genitiveSingular, string genitivePlural)
        {
            var digit = value % 10;
            var mod = value % 100;

            // The guarded arm comes first, so 11 is caught through mod before the digit 1 arm
            // could pick the singular.
            return digit switch
            {
                _ when digit == 0 || (digit >= 5 && digit <= 9) || (mod >= 11 && mod <= 14) => genitivePlural,
                1 => singular,
                _ => genitiveSingular
            };
        }
    }
}
