/*
 * Formats dates, times and counts of days, months and years for one culture, and is the base that
 * the British and Russian strategies override. Most date formats go through GetStringForDateTime,
 * which formats any IFormattable with a .NET custom pattern in the stored culture. The informal
 * variants first compare the date with today's date in the platform time zone and may return
 * CommonResources text instead of a formatted date. Count strings use a one-versus-many plural
 * rule that subclasses can replace.
 */
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.Utilities.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AlviVel.Mobile.UI.Services.Localize.Time
{
    public class DefaultDateTimeFormatStrategy : IDateTimeFormatStrategy
    {
        protected const string FullNameOfDayFormat = "dddd";
        /// <summary>
        /// Full day name, then the day as two digits with a leading zero, then the full month name.
        /// </summary>
        protected const string NiceDateFormat = "dddd dd MMMM";
        private readonly ITimeNow _timeNow;
        private readonly CultureInfo _culture;
        private readonly ILogger _logger;
        private readonly IPlatformTimeZone _platformTimeZone;

        public DefaultDateTimeFormatStrategy(CultureInfo culture, ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ILogger logger)
        {
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
            _culture = culture ?? throw new ArgumentNullException(nameof(culture));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _platformTimeZone = platformTimeZone ?? throw new ArgumentNullException(nameof(platformTimeZone));
        }

        public virtual string GetFormattedDate(Date date, DateTimeViewFormat format)
        {
            // Most arms apply a custom pattern. FullNameOfMonth reads the month name directly, and
            // ShortDate appends the unpadded day number to the full day name. An enum value
            // outside the listed members, such as a cast integer, reaches the discard arm, which
            // logs and throws.
            return format switch
            {
                DateTimeViewFormat.AbbrivatedNameOfDay => GetStringForDateTime("ddd", date),
                DateTimeViewFormat.FullNameOfDay => GetStringForDateTime(FullNameOfDayFormat, date),
                DateTimeViewFormat.LongDate => GetStringForDateTime("dddd dd MMMM yyyy", date),
                DateTimeViewFormat.DayAndMonth => GetStringForDateTime("dd MMMM", date),
                DateTimeViewFormat.MonthAndYear => GetStringForDateTime("MMMM yyyy", date),
                DateTimeViewFormat.DateAndDay => GetStringForDateTime("ddd dd", date),
                DateTimeViewFormat.FullNameOfMonth => _culture.DateTimeFormat.GetMonthName(date.Month),
                DateTimeViewFormat.FirstLetterOfDay => GetStringForDateTime(FullNameOfDayFormat, date).FirstLetterUpper(),
                DateTimeViewFormat.NiceDate => GetStringForDateTime(NiceDateFormat, date),
                DateTimeViewFormat.NiceDateOrInformal => GetStringOrInformalForDateTime(NiceDateFormat, date),
                DateTimeViewFormat.ShortDate => $"{GetStringForDateTime(FullNameOfDayFormat, date).FirstLetterUpper()} {date.Day}",
                DateTimeViewFormat.FullNameOfDayOrInformal => GetStringOrInformalForDateTime(FullNameOfDayFormat, date),
                DateTimeViewFormat.FullNameOfMonthOrInformal => GetMonthOrInformal(date),
                DateTimeViewFormat.DayMonthNameYear => GetStringForDateTime("dd MMMM yyyy", date),
                _ => ErrorLogAndThrow(format)
            };

            // A local function is used so the switch expression arm can log before throwing. Its
            // string return type only lets it fit the switch expression; it never returns.
            string ErrorLogAndThrow(DateTimeViewFormat unknownFormat)
            {
                var exception = new ArgumentOutOfRangeException(nameof(format), unknownFormat, null);
                _logger.Log(LogEntry.Error(this, LogData.Create(exception)));
                throw exception;
            }
        }

        public virtual string GetFormattedTime(TimeOfDay timeOfDay)
        {
            return GetStringForDateTime(TimeOnlyFormat, timeOfDay);
        }

        /// <summary>
        /// Months are compared by their first day. Any date in today's month gives the this-month
        /// text, and any date in the month before gives the last-month text. Every other date is
        /// formatted as month name and year.
        /// </summary>
        public string GetMonthOrInformal(Date date)
        {
            var today = _timeNow.DateNow(_platformTimeZone.PlatformTimeZone);

            if (date.StartOfMonth() == today.StartOfMonth())
                return CommonResources.DateThisMonth;

            if (date.StartOfMonth() == today.StartOfMonth().AddMonths(-1))
                return CommonResources.DateLastMonth;

            return GetStringForDateTime("MMMM yyyy", date);
        }

        /// <summary>
        /// Today is read from the time source on each call. The same date can therefore render as
        /// the today text, then as the yesterday text, then as a formatted date.
        /// </summary>
        public virtual string GetStringOrInformalForDateTime(string format, Date date)
        {
            var today = _timeNow.DateNow(_platformTimeZone.PlatformTimeZone);

            if (date == today)
                return CommonResources.TimeToday;

            if (date == today.AddDays(-1))
                return CommonResources.TimeYesterday;

            return GetStringForDateTime(format, date);
        }

        /// <summary>
        /// DateTimeFormatInfo.MonthNames has 13 entries, the last one empty for 12-month calendars,
        /// so only the first 12 are returned.
        /// </summary>
        public virtual IList<string> MonthNames => _culture.DateTimeFormat.MonthNames.Take(12).ToList();

        /// <summary>
        /// Defaults to the culture's short time pattern, which subclasses can replace.
        /// </summary>
        protected virtual string TimeOnlyFormat => _culture.DateTimeFormat.ShortTimePattern;

        protected string GetStringForDateTime(string format, IFormattable formattable)
        {
            return formattable.ToString(format, _culture);
        }

        public virtual string DaysString(int days)
        {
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

        /// <summary>
        /// Only 1 takes the singular; 0, negatives and every other value take the plural. For
        /// example, DaysString(1) uses DateTimeExtensionsDay and DaysString(0) uses
        /// DateTimeExtensionsDays.
        /// </summary>
        protected string PluralSelector(int value, string singular, string plural) => value == 1
                ? singular
                : plural;
    }
}
