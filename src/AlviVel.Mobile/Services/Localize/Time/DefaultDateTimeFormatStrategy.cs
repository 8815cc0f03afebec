/*
 * Turns Date and TimeOfDay values into text for the culture given at construction.
 * GetFormattedDate maps each DateTimeViewFormat to a .NET format pattern, a month name or an
 * informal word. The informal variants compare the date with today, taken from ITimeNow in the
 * platform time zone. Count strings pick a singular or plural resource word. Members are virtual,
 * so a culture-specific subclass can change formats or plural rules.
 */
using System;
using System.Globalization;
using System.Linq;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Resources;

namespace AlviVel.Mobile.Services.Localize.Time
{
    public class DefaultDateTimeFormatStrategy : IDateTimeFormatStrategy
    {
        protected const string FullNameOfDayFormat = "dddd";
        protected const string NiceDateFormat = "dddd dd MMMM";

        private readonly ITimeNow _timeNow;
        private readonly CultureInfo _culture;
        private readonly ILogger _logger;
        private readonly IPlatformTimeZone _platformTimeZone;

        public DefaultDateTimeFormatStrategy(
            CultureInfo culture,
            ITimeNow timeNow,
            IPlatformTimeZone platformTimeZone,
            ILogger logger)
        {
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
            _culture = culture ?? throw new ArgumentNullException(nameof(culture));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _platformTimeZone = platformTimeZone ?? throw new ArgumentNullException(nameof(platformTimeZone));
        }

        public virtual string GetFormattedDate(Date date, DateTimeViewFormat format)
        {
            switch (format)
            {
                case DateTimeViewFormat.AbbrivatedNameOfDay:
                    return GetStringForDateTime("ddd", date);
                case DateTimeViewFormat.FullNameOfDay:
                    return GetStringForDateTime(FullNameOfDayFormat, date);
                case DateTimeViewFormat.LongDate:
                    return GetStringForDateTime("dddd dd MMMM yyyy", date);
                case DateTimeViewFormat.MonthAndYear:
                    return GetStringForDateTime("MMMM yyyy", date);
                case DateTimeViewFormat.DateAndDay:
                    return GetStringForDateTime("dd ddd", date);
                case DateTimeViewFormat.FullNameOfMonth:
                    // Uses the culture's month name table instead of a format pattern, so only the
                    // month name is returned, with no day or year.
                    return _culture.DateTimeFormat.GetMonthName(date.Month);
                case DateTimeViewFormat.FirstLetterOfDay:
                    return GetStringForDateTime(FullNameOfDayFormat, date).FirstLetterUpper();
                case DateTimeViewFormat.NiceDate:
                    return GetStringForDateTime(NiceDateFormat, date);
                case DateTimeViewFormat.NiceDateOrInformal:
                    return GetStringOrInformalForDateTime(NiceDateFormat, date);
                case DateTimeViewFormat.ShortDate:
                    // Unlike the zero-padded dd in DateAndDay, date.Day is not padded: the 5th
                    // gives the processed day name, a space, then 5, while DateAndDay gives 05
                    // followed by the abbreviated day.
                    return $"{GetStringForDateTime(FullNameOfDayFormat, date).FirstLetterUpper()} {date.Day}";
                case DateTimeViewFormat.FullNameOfDayOrInformal:
                    return GetStringOrInformalForDateTime(FullNameOfDayFormat, date);
                case DateTimeViewFormat.FullNameOfMonthOrInformal:
                    return GetMonthOrInformal(date);
                default:
                    // Logged before being thrown, so an unmapped format shows up in the log even
                    // if a caller swallows the exception.
                    var exception = new ArgumentOutOfRangeException(nameof(format), format, null);
                    _logger.Log(LogEntry.Error(this, LogData.Create(exception)));
                    throw exception;
            }
        }

        public virtual string GetFormattedTime(TimeOfDay timeOfDay)
        {
            return GetStringForDateTime(TimeOnlyFormat, timeOfDay);
        }

        /// <summary>
        /// Compares month starts. If today is in March, any March date gives the this-month text
        /// and any February date the last-month text. Every other date, later months included,
        /// gives the month name and year.
        /// </summary>
        public string GetMonthOrInformal(Date date)
        {
            var today = _timeNow.DateNow(_platformTimeZone.PlatformTimeZone);

            if (date.StartOfMonth() == today.StartOfMonth())
            {
                // This month
                return CommonResources.DateThisMonth;
            }
            if (date.StartOfMonth() == today.StartOfMonth().AddMonths(-1))
            {
                // Last month
                return CommonResources.DateLastMonth;
            }

            // Display month and year
            return GetStringForDateTime("MMMM yyyy", date);
        }

        /// <summary>
        /// Only today and the day before get the informal words; tomorrow and all other dates use
        /// the given format.
        /// </summary>
        public virtual string GetStringOrInformalForDateTime(string format, Date date)
        {
            var today = _timeNow.DateNow(_platformTimeZone.PlatformTimeZone);

            if (date == today)
            {
                return CommonResources.TimeToday;
            }
            if (date == today.AddDays(-1))
            {
                return CommonResources.TimeYesterday;
            }
            return GetStringForDateTime(format, date);
        }

        /// <summary>
        /// .NET month name arrays hold 13 entries, the last empty for 13-month calendars, so only
        /// the first 12 are kept.
        /// </summary>
        public virtual System.Collections.Generic.IList<string> MonthNames => _culture.DateTimeFormat.MonthNames.Take(12).ToList();

        /// <summary>
        /// GetFormattedTime uses the culture's short time pattern unless a subclass overrides this.
        /// </summary>
        protected virtual string TimeOnlyFormat => _culture.DateTimeFormat.ShortTimePattern;

        /// <summary>
        /// Date and TimeOfDay are both passed here as IFormattable, so their own ToString(format,
        /// provider) applies the pattern with this culture.
        /// </summary>
        protected string GetStringForDateTime(string format, IFormattable formattable)
        {
            return formattable.ToString(format, _culture);
        }

        public virtual string DaysString(int days)
        {
            // For example, 1 gives the day resource, while 0 and 2 give the days resource, each
            // placed after the number and a space.
            return $"{days} {PluralSelector(days, CommonResources.DateTimeExtensionsDay, CommonResources.DateTimeExtensionsDays)}";
        }

        public virtual string MonthsString(int months)
        {
            return $"{months} {PluralSelector(months, CommonResources.DateTimeExtensionsMonth, CommonResources.DateTimeExtensionsMonths)}";
        }

        public virtual string YearsString(int years)
        {
            return $"{years} {PluralSelector(years, CommonResources.DateTimeExtensionsYear, CommonResources.DateTimeExtensionsYears)}";
        }

        protected string PluralSelector(int value, string singular, string plural)
        {
            // Only exactly 1 is singular; 0, negatives and larger values are plural.
            return value == 1 ? singular : plural;
        }
    }
}
