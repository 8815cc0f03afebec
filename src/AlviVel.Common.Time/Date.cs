/*
 * Date is an immutable calendar date, stored as a DateTime at midnight with Kind Utc, or an
 * undefined placeholder made by the parameterless constructor. Most accessors and arithmetic are
 * routed through FailFastValidator checks against the instance. Start and end of a day in a time
 * zone are found by probing for the first hour that exists locally, so a day whose midnight is
 * skipped by a clock change starts later. Parsing, formatting, ordering and equality all work on
 * the stored DateTime, and undefined values format as a fixed marker. JSON and TypeConverter
 * handling go through the attached converter classes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Common.Time
{
    [JsonConverter(typeof(DateSerializer))]
    [TypeConverter(typeof(DateTypeConverter))]
    public class Date : IComparable, IFormattable, IComparable<Date>, IEquatable<Date>, IValidatable
    {
        //z: return DateTime.kind as either Z or single offset ('-04:00')
        private const string RoundTripDateTimeFormat = "o";
        /// <summary>
        /// 365.25 days per year divided by 12 months.
        /// </summary>
        public const double AverageDaysInAMonthOverAFourYearPeriod = 30.4375;

        private readonly DateTime _dateDateTime;
        /// <summary>
        /// Only the parameterless constructor sets this to false.
        /// </summary>
        private readonly bool _isValid = true;
        private readonly FailFastValidator<Date> _failFastValidator = new FailFastValidator<Date>();

        /// <summary>
        /// Needed for json converter and readonly value lifecycles
        /// </summary>
        public Date()
        {
            _isValid = false;
            // An undefined Date still holds DateTime's default, 1 Jan of year 1, so Equals,
            // CompareTo and GetHashCode treat it like new Date(1, 1, 1).
            _dateDateTime = DateTime.SpecifyKind(_dateDateTime, DateTimeKind.Utc);
        }

        public Date(int year, int month, int day)
        {
            _dateDateTime = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);
        }

        internal Date(DateTime dateOrLocalDateTime)
        {
            // A Utc-kind value with a time part is rejected. Utc at midnight, and Local or
            // Unspecified values at any time, are accepted, and their time is dropped.
            if (dateOrLocalDateTime.TimeOfDay != TimeSpan.Zero && dateOrLocalDateTime.Kind == DateTimeKind.Utc)
            {
                throw new ArgumentException(
                    "Internal constructor shouldn't be used on a UtcTime as this has no valid date information.");
            }

            _dateDateTime = DateTime.SpecifyKind(dateOrLocalDateTime.Date, DateTimeKind.Utc);
        }

        internal static Date LossyConvertFromDateTime(DateTime dateTime)
        {
            // Copies year, month and day from a DateTime of any Kind and discards its time,
            // without the constructor's Utc check.
            return new Date(dateTime.Year, dateTime.Month, dateTime.Day);
        }

        public static Date Undefined => new Date();

        internal DateTime DateDateTime => _dateDateTime;

        public int Year => _failFastValidator.IfValidCallFunction(this, () => _dateDateTime.Year);

        public int Month => _failFastValidator.IfValidCallFunction(this, () => _dateDateTime.Month);

        public int Day => _failFastValidator.IfValidCallFunction(this, () => _dateDateTime.Day);

        public DayOfWeek DayOfWeek => _failFastValidator.IfValidCallFunction(this, () => _dateDateTime.DayOfWeek);

        public LocalTime LocalTimeStartOfDay(TimeZoneInfo timeZoneInfo)
        {
            // The probe runs before the validity wrapper, but it reads Year, Month and Day, which
            // are themselves validated.
            var startHour = GetStartHourOfLocalDay(this, timeZoneInfo);

            return _failFastValidator.IfValidCallFunction(this,
                () => new LocalTime(this, new TimeOfDay(startHour, 0, 0), timeZoneInfo));
        }

        public LocalTime LocalTimeEndOfDay(TimeZoneInfo timeZoneInfo)
        {
            // End of day is the start of the next local day, an exclusive upper bound that is also
            // correct when the next day's midnight does not exist.
            var nextDay = AddDays(1);
            var startHour = GetStartHourOfLocalDay(nextDay, timeZoneInfo);

            return _failFastValidator.IfValidCallFunction(this,
                () => new LocalTime(nextDay, new TimeOfDay(startHour, 0, 0), timeZoneInfo));
        }

        public int NumberOfDaysInMonth()
        {
            return DateTime.DaysInMonth(Year, Month);
        }

        /// <summary>
        /// Tries hours from 0 upward until the zone reports the wall time as valid. For a date on
        /// which clocks jump from 00:00 to 01:00, the result is 1. If every hour 0–23 is invalid,
        /// the loop stops with 24.
        /// </summary>
        private int GetStartHourOfLocalDay(Date date, TimeZoneInfo timeZoneInfo)
        {
            var startHour = 0;
            bool isValidTime;
            do
            {
                var potentialLocalTime = new DateTime(date.Year, date.Month, date.Day, startHour, 0, 0,
                    DateTimeKind.Unspecified);

                isValidTime = !timeZoneInfo.IsInvalidTime(potentialLocalTime);

                if (!isValidTime)
                {
                    startHour++;
                }
            } while (!isValidTime && startHour <= 23);

            return startHour;
        }

        public UtcTime UtcTimeStartOfDay(TimeZoneInfo timeZoneInfo)
        {
            return LocalTimeStartOfDay(timeZoneInfo).UtcTime;
        }

        public UtcTime UtcTimeEndOfDay(TimeZoneInfo timeZoneInfo)
        {
            return LocalTimeEndOfDay(timeZoneInfo).UtcTime;
        }

        public Date StartOfWeek(DayOfWeek firstDayOfWeek)
        {
            // For example, a Wednesday (3) with a Monday (1) start gives (7+2)%7 = 2 and moves
            // back 2 days. A Sunday (0) with a Monday start gives 6.
            var diff = (7 + (DayOfWeek - firstDayOfWeek)) % 7;
            return AddDays(-1 * diff);
        }

        public Date StartOfMonth()
        {
            return _failFastValidator.IfValidCallFunction(this,
                () => new Date(Year, Month, 1));
        }

        public Date StartOfYear()
        {
            return _failFastValidator.IfValidCallFunction(this,
                () => new Date(Year, 1, 1));
        }

        public Date ClosestDateInYear(int year)
        {
            _failFastValidator.IsValid(this);
            // Clamps the day to the target month's length, so 29 Feb 2024 mapped to 2023 becomes
            // 28 Feb 2023.
            var day = Day > DateTime.DaysInMonth(year, Month) ? DateTime.DaysInMonth(year, Month) : Day;
            return new Date(year, Month, day);
        }

        public int NumberOfCompleteAverageMonthsFrom(Date startDate)
        {
            _failFastValidator.IsValid(this);
            _failFastValidator.IsValid(startDate);
            // Truncates toward zero and floors at 0. For example, 1 Jan to 1 Apr 2023 is 90 days,
            // and 90 / 30.4375 ≈ 2.96 gives 2; a later startDate gives 0.
            return Math.Max((int) ((_dateDateTime - startDate._dateDateTime).TotalDays /
                                   AverageDaysInAMonthOverAFourYearPeriod), 0);
        }

        public int NumberOfDaysSince(Date startDate)
        {
            _failFastValidator.IsValid(this);
            _failFastValidator.IsValid(startDate);
            // Both values are at midnight, so this is a whole-day count; it is negative when
            // startDate is later.
            return (int) (_dateDateTime - startDate._dateDateTime).TotalDays;
        }

        public Date AddDays(int days)
        {
            return _failFastValidator.IfValidCallFunction(this,
                () => new Date(_dateDateTime.AddDays(days)));
        }

        public Date AddMonths(int months)
        {
            return _failFastValidator.IfValidCallFunction(this,
                () => new Date(_dateDateTime.AddMonths(months)));
        }

        public Date AddYears(int years)
        {
            return _failFastValidator.IfValidCallFunction(this,
                () => new Date(_dateDateTime.AddYears(years)));
        }

        public bool IsValid => _isValid;

        public bool NotValid => !IsValid;

        public bool IsUndefined => NotValid;

        public static bool TryParse(string utcTimeString, out Date date)
        {
            // AdjustToUniversal converts strings that carry an offset to UTC before the date is
            // taken. For example, "2023-05-01T01:00:00+02:00" yields 30 April.
            var tryParseResult = DateTime.TryParse(utcTimeString, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal, out var dateTime);

            if (tryParseResult)
            {
                // .Date gives midnight, so the internal constructor's Utc time check passes.
                date = new Date(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).Date);
                return tryParseResult;
            }

            // A failed parse yields Undefined, never null.
            date = Undefined;
            return tryParseResult;
        }

        public static Date Parse(string utcTimeString)
        {
            // Unlike TryParse, bad input here surfaces DateTime.Parse's exception.
            return new Date(DateTime.SpecifyKind(
                DateTime.Parse(utcTimeString, CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal), DateTimeKind.Utc).Date);
        }

        public override string ToString()
        {
            // The "o" format produces a full round-trip string such as
            // 2023-05-01T00:00:00.0000000Z.
            return UndefinedToString(_dateDateTime.ToString(RoundTripDateTimeFormat));
        }

        public string ToString(IFormatProvider provider)
        {
            return UndefinedToString(_dateDateTime.ToString(provider));
        }

        public string ToString(string format)
        {
            return UndefinedToString(_dateDateTime.ToString(format));
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // A null format falls back to the round-trip form, matching ToString().
            format = format ?? RoundTripDateTimeFormat;
            return UndefinedToString(_dateDateTime.ToString(format, formatProvider));
        }

        public static Date FromUnixTimeInMilliseconds(long unixTimeInMilliseconds, TimeZoneInfo timeZoneInfo)
        {
            var unixEpoch = new UtcTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            // The epoch instant is shifted and then moved into the zone before the date is taken,
            // so one timestamp can give different dates in different zones.
            return unixEpoch.AddMilliseconds(unixTimeInMilliseconds).ToLocalTime(timeZoneInfo).Date;
        }

        private string UndefinedToString(string toString)
        {
            return IsUndefined ? "Date.Undefined" : toString;
        }

        #region IComparable + IComparable<Date> + < + > + <= + >=

        public int CompareTo(Date other)
        {
            // A null other sorts before every Date, including undefined ones.
            return other == null ? 1 : _dateDateTime.CompareTo(other._dateDateTime);
        }

        public int CompareTo(object obj)
        {
            if (obj is Date date)
            {
                return CompareTo(date);
            }

            throw new ArgumentException("Object is not comparable to Date.");
        }

        public static bool operator <(Date lhs, Date rhs)
        {
            // The lifted comparison is false when either side is null. Because of the &&,
            // Validator.Valid is only consulted when the comparison itself holds, with the
            // operator name passed along.
            return lhs?._dateDateTime < rhs?._dateDateTime &&
                   Validator.Valid(lhs, rhs, "op_LessThan");
        }

        public static bool operator >(Date lhs, Date rhs)
        {
            return lhs?._dateDateTime > rhs?._dateDateTime &&
                   Validator.Valid(lhs, rhs, "op_GreaterThan");
        }

        public static bool operator <=(Date lhs, Date rhs)
        {
            return lhs?._dateDateTime <= rhs?._dateDateTime &&
                   Validator.Valid(lhs, rhs, "op_LessThanOrEqual");
        }

        public static bool operator >=(Date lhs, Date rhs)
        {
            return lhs?._dateDateTime >= rhs?._dateDateTime &&
                   Validator.Valid(lhs, rhs, "op_GreaterThanOrEqual");
        }

        #endregion

        #region Equality

        #region public bool Equals(Date other)

        public bool Equals(Date other)
        {
            // Compares only the stored DateTime, and DateTime equality ignores Kind; a null other
            // gives false.
            return _dateDateTime == other?._dateDateTime;
        }

        #endregion

        public override bool Equals(object obj)
        {
            return Equals(obj as Date);
        }

        #region public static bool operator ==(Date lhs, Date rhs)

        public static bool operator ==(Date lhs, Date rhs)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (!(lhs is null))
                return lhs.Equals(rhs);
            return rhs is null;
        }

        #endregion

        #region public static bool operator !=(Date lhs, Date rhs)

        public static bool operator !=(Date lhs, Date rhs)
        {
            return !(lhs == rhs);
        }

        #endregion

        public override int GetHashCode()
        {
            return _dateDateTime.GetHashCode();
        }

        #endregion
    }
}
