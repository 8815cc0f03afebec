/*
 * Russian variant of the default strategy. It fixes the culture to ru and replaces the count
 * strings with Russian plural rules, which choose among singular, genitive singular and genitive
 * plural words.
 */
using System.Globalization;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Resources;

namespace AlviVel.Mobile.Services.Localize.Time
{
    public class RussianDateTimeFormatStrategy : DefaultDateTimeFormatStrategy
    {
        public RussianDateTimeFormatStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ILogger logger)
            : base(new CultureInfo("ru"), timeNow, platformTimeZone, logger)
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

        private static string RussianPluralSelector(int value, string singular, string genitiveSingular, string genitivePlural)
        {
            var tenthMod = value % 10;
            var hundredthMod = value % 100;
            // Order matters: the 11 to 14 check runs before the last-digit checks. So 11 gives
            // genitive plural although it ends in 1, and 12 gives genitive plural although it ends
            // in 2.
            if (tenthMod == 0 || (tenthMod >= 5 && tenthMod <= 9) || (hundredthMod >= 11 && hundredthMod <= 14))
            {
                return genitivePlural;
            }
            // A last digit of 1 outside the teens, as in 1, 21 or 101, takes the singular.
            if (tenthMod == 1)
            {
                return singular;
            }
            // Reached for last digits 2 to 4 outside the teens, for example 3, 22 or 104. Since %
            // keeps the sign, -1 also lands here.
            return genitiveSingular;
        }
    }
}
