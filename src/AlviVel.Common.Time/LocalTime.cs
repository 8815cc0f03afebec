/*
 * LocalTime pairs a wall-clock DateTime with a TimeZoneInfo and the UtcTime instant it stands for,
 * all fixed at construction. It is built either from a Date and TimeOfDay in a zone, with a flag
 * for ambiguous wall times, or from a UtcTime converted into the zone; the parameterless
 * constructor gives an undefined value. Accessors are wrapped in FailFastValidator checks, as in
 * Date. Ordering uses only the UTC instant, while equality also requires the same zone, so two
 * values can compare as 0 yet not be equal.
 */
using System;
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Common.Time
{
    public class LocalTime : IComparable, IFormattable, IComparable<LocalTime>, IEquatable<LocalTime>, IValidatable
    {
        private readonly DateTime _localDateTime;
        private readonly TimeZoneInfo _timeZoneInfo;
        private readonly UtcTime _utcTime;
        private readonly bool _isValid = true;
        private readonly FailFastValidator<LocalTime> _failFastValidator = new FailFastValidator<LocalTime>();

        /// <summary>
        /// Needed for json converter and readonly lifecycles
        /// </summary>
        public LocalTime()
        {
            // Undefined still gets a non-null zone and UtcTime, so Equals, CompareTo and
            // GetHashCode can run on it.
            _isValid = false;
            _utcTime = UtcTime.Undefined;
            _timeZoneInfo = TimeZoneInfo.Local;
            _localDateTime = DateTime.SpecifyKind(_localDateTime, DateTimeKind.Unspecified);
        }

        public LocalTime(Date date, TimeOfDay timeOfDay, TimeZoneInfo timeZoneInfo, bool takeLaterTimeIfAmbiguous = false)
        {
            if (date == null) throw new ArgumentNullException(nameof(date));
            if (timeOfDay == null) throw new ArgumentNullException(nameof(timeOfDay));
            // A TimeOfDay marked as end of day is rejected; end of day is expressed as the next
            // day's start, as Date.LocalTimeEndOfDay does.
            if (timeOfDay.IsEndOfDay) throw new ArgumentOutOfRangeException(nameof(timeOfDay));
            _timeZoneInfo = timeZoneInfo ?? throw new ArgumentNullException(nameof(timeZoneInfo));
            // The DateTime constructor throws if the components do not form a real date and time.
            _localDateTime = new DateTime(date.Year, date.Month, date.Day, timeOfDay.Hour, timeOfDay.Minute,
                timeOfDay.Second);
            _localDateTime = DateTime.SpecifyKind(_localDateTime, DateTimeKind.Unspecified);
            // The UTC instant is fixed here from the wall time, zone and ambiguity flag;
            // comparisons and equality reuse it rather than recomputing it.
            _utcTime = new UtcTime(_localDateTime.FromLocalToUtc(_timeZoneInfo, takeLaterTimeIfAmbiguous));
        }

        public LocalTime(UtcTime utcTime, TimeZoneInfo timeZoneInfo)
        {
            _utcTime = utcTime ?? throw new ArgumentNullException(nameof(utcTime));
            _timeZoneInfo = timeZoneInfo ?? throw new ArgumentNullException(nameof(timeZoneInfo));
            // Runs after the null checks, so a non-null but undefined UtcTime reaches the
            // validator.
            _failFastValidator.IsValid(utcTime);
            _localDateTime = _utcTime.UtcDateTime.FromUtcToLocal(_timeZoneInfo);
        }

        public static LocalTime Undefined => new LocalTime();

        public TimeZoneInfo TimeZoneInfo => _failFastValidator.IfValidCallFunction(this, () => _timeZoneInfo);

        public UtcTime UtcTime => _failFastValidator.IfValidCallFunction(this, () => _utcTime);

        internal DateTime LocalTimeDateTime => _localDateTime;

        public int Year => _failFastValidator.IfValidCallFunction(this, () => _localDateTime.Year);

        public int Month => _failFastValidator.IfValidCallFunction(this, () => _localDateTime.Month);

        public int Day => _failFastValidator.IfValidCallFunction(this, () => _localDateTime.Day);

        public int Hour => _failFastValidator.IfValidCallFunction(this, () => _localDateTime.Hour);

        public int Minute => _failFastValidator.IfValidCallFunction(this, () => _localDateTime.Minute);

        public int Second => _failFastValidator.IfValidCallFunction(this, () => _localDateTime.Second);

        public DayOfWeek DayOfWeek => _failFastValidator.IfValidCallFunction(this, () => _localDateTime.DayOfWeek);

        /// <summary>
        /// Goes through Date's internal constructor; the Kind is Unspecified, so any time is
        /// accepted and truncated to the date.
        /// </summary>
        public Date Date => _failFastValidator.IfValidCallFunction(this, () => new Date(_localDateTime));

        public TimeOfDay TimeOfDay
        {
            get
            {
                return _failFastValidator.IfValidCallFunction(this,
                    () => new TimeOfDay(_localDateTime.Hour, _localDateTime.Minute, _localDateTime.Second));
            }
        }

        public bool IsValid => _isValid;

        public bool NotValid => !IsValid;

        public bool IsUndefined => NotValid;

        public override string ToString()
        {
            return UndefinedToString(_localDateTime.ToString());
        }

        public string ToString(IFormatProvider provider)
        {
            return UndefinedToString(_localDateTime.ToString(provider));
        }

        public string ToString(string format)
        {
            return UndefinedToString(_localDateTime.ToString(format));
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return UndefinedToString(_localDateTime.ToString(format, formatProvider));
        }

        private string UndefinedToString(string toString)
        {
            return IsUndefined ? "LocalTime.Undefined" : toString;
        }

        #region IComparable + IComparable<LocalTime> + < + > + <= + >=

        public int CompareTo(LocalTime other)
        {
            // Zones are ignored here; only instants are ordered, and null sorts first.
            return other == null ? 1 : _utcTime.CompareTo(other._utcTime);
        }

        public int CompareTo(object obj)
        {
            if (obj is LocalTime time)
            {
                return CompareTo(time);
            }

            throw new ArgumentException("Object is not comaprable to LocalTime.");
        }

        public static bool operator <(LocalTime lhs, LocalTime rhs)
        {
            // As with Date, a null side gives false, and the validator is reached only when the
            // comparison holds.
            return lhs?._utcTime < rhs?._utcTime &&
                   Validator.Valid(lhs, rhs, "op_LessThan");
        }

        public static bool operator >(LocalTime lhs, LocalTime rhs)
        {
            return lhs?._utcTime > rhs?._utcTime &&
                   Validator.Valid(lhs, rhs, "op_GreaterThan");
        }

        public static bool operator <=(LocalTime lhs, LocalTime rhs)
        {
            return lhs?._utcTime <= rhs?._utcTime &&
                   Validator.Valid(lhs, rhs, "op_LessThanOrEqual");
        }

        public static bool operator >=(LocalTime lhs, LocalTime rhs)
        {
            return lhs?._utcTime >= rhs?._utcTime &&
                   Validator.Valid(lhs, rhs, "op_GreaterThanOrEqual");
        }

        #endregion

        #region public bool Equals(LocalTime other)

        public bool Equals(LocalTime other)
        {
            // For example, 12:00 in London and 13:00 in Paris in winter are the same instant and
            // compare as 0, but are not equal because the zones differ.
            return (_utcTime.Equals(other?._utcTime) &&
                    _timeZoneInfo.Equals(other?._timeZoneInfo));
        }

        #endregion

        #region public override bool Equals(object obj)

        public override bool Equals(object obj)
        {
            return Equals(obj as LocalTime);
        }

        #endregion

        #region public static bool operator ==(LocalTime lhs, LocalTime rhs)

        public static bool operator ==(LocalTime lhs, LocalTime rhs)
        {
            if (!(lhs is null))
                return lhs.Equals(rhs);
            return rhs is null;
        }

        #endregion

        #region public static bool operator !=(LocalTime lhs, LocalTime rhs)

        public static bool operator !=(LocalTime lhs, LocalTime rhs)
        {
            return !(lhs == rhs);
        }

        #endregion

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines both hashes with 17 and 31; unchecked lets the arithmetic wrap on
                // overflow.
                return (17 * 31 + _utcTime.GetHashCode()) * 31 + _timeZoneInfo.GetHashCode();
            }
        }
    }
}
