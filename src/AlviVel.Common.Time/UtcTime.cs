/*
 * Wraps a UTC DateTime as an immutable value that can also be "undefined", which is the state the
 * parameterless constructor produces. Arithmetic methods never change an instance: each builds a
 * new one through the internal DateTime constructor, which rejects any kind other than Utc.
 * Component getters and Add methods run through _failFastValidator.IfValidCallFunction with this
 * instance. Parsing normalizes input to UTC and forces the Utc kind. Equality, hashing and
 * CompareTo use only the underlying DateTime, while the relational operators also pass both
 * operands to Validator.Valid.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Common.Time
{
    [JsonConverter(typeof(UtcTimeSerializer))]
    [TypeConverter(typeof(UtcTimeTypeConverter))]
    public class UtcTime: IComparable, IFormattable, IComparable<UtcTime>, IEquatable<UtcTime>, IValidatable
    {
        /// <summary>
        /// Standard round-trip pattern: ISO 8601 with seven fractional digits, ending in "Z" for a
        /// Utc-kind value.
        /// </summary>
        private const string RoundTripDateTimeFormat = "o";
        private readonly DateTime _utcDateTime;
        /// <summary>
        /// Starts true; only the parameterless constructor sets it to false.
        /// </summary>
        private readonly bool _isValid = true;
        private readonly FailFastValidator<UtcTime> _failFastValidator = new FailFastValidator<UtcTime>();

        public UtcTime()
        {
            _isValid = false;
            // At this point the field is default(DateTime), 0001-01-01 with Unspecified kind;
            // marking it Utc keeps the field Utc-kind even for an undefined instance.
            _utcDateTime = DateTime.SpecifyKind(_utcDateTime, DateTimeKind.Utc);
        }
        public UtcTime(Date date, TimeOfDay timeOfDay)
        {
            if(date == null)
                throw new ArgumentNullException(nameof(date));
            _failFastValidator.IsValid(date);

            if(timeOfDay == null)
                throw new ArgumentNullException(nameof(timeOfDay));

            if(timeOfDay.IsEndOfDay)
                throw new ArgumentOutOfRangeException(nameof(timeOfDay));

            // Precision is whole seconds, so Millisecond reads 0 for instances built here.
            _utcDateTime = new DateTime(date.Year, date.Month, date.Day, timeOfDay.Hour, timeOfDay.Minute, timeOfDay.Second, DateTimeKind.Utc);
        }
        /// <summary>
        /// The DateTime constructor throws ArgumentOutOfRangeException for impossible components,
        /// such as month 13 or 30 February.
        /// </summary>
        public UtcTime(int year, int month, int day, int hour, int minute, int second):
            this(new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc))
        {            
        }
        /// <summary>
        /// Every Add and Subtract result passes through here, so Local or Unspecified values are
        /// rejected with ArgumentException.
        /// </summary>
        internal UtcTime(DateTime utcDateTime)
        {
            if(utcDateTime.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException($"DateTime with a kind {utcDateTime.Kind} supplied, expected UTC.");
            }
            _utcDateTime = utcDateTime;
        }
        /// <summary>
        /// Each access returns a new instance; two of them are equal because equality compares only
        /// the wrapped DateTime.
        /// </summary>
        public static UtcTime Undefined => new UtcTime();
        internal DateTime UtcDateTime => _utcDateTime;

        public LocalTime ToLocalTime(TimeZoneInfo timeZoneInfo)
            => new LocalTime(this, timeZoneInfo);
        public Date ToDate(TimeZoneInfo timeZoneInfo)
            => ToLocalTime(timeZoneInfo).Date;
        /// <summary>
        /// A Utc-kind DateTime gives a zero-offset DateTimeOffset; for example,
        /// 1970-01-01T00:00:01Z returns 1000.
        /// </summary>
        public long ToUnixTimeInMilliseconds()
            => new DateTimeOffset(_utcDateTime).ToUnixTimeMilliseconds();
        public long ToUnixTimeInSeconds()
            => new DateTimeOffset(_utcDateTime).ToUnixTimeSeconds();
        /// <summary>
        /// Seconds are scaled to milliseconds, so 1 becomes 1000 ms, which is 00:00:01 on
        /// 1970-01-01 UTC.
        /// </summary>
        public static UtcTime FromUnixTime(long unixTime)
            => FromUnixTimeInMiliseconds(unixTime * 1000);
        public static UtcTime FromUnixTimeInMiliseconds(long unixTimeInMiliseconds)
        {
            // Negative input moves the result before the epoch.
            var epoch = new UtcTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            return epoch.AddMilliseconds(unixTimeInMiliseconds);
            
        }

        public int Year => _failFastValidator.IfValidCallFunction(this, () => _utcDateTime.Year);
        public int Month => _failFastValidator.IfValidCallFunction(this, () => _utcDateTime.Month);
        public int Day => _failFastValidator.IfValidCallFunction(this, () => _utcDateTime.Day);
        public int Hour => _failFastValidator.IfValidCallFunction(this, () => _utcDateTime.Hour);
        public int Minute => _failFastValidator.IfValidCallFunction(this, () => _utcDateTime.Minute);
        public int Second => _failFastValidator.IfValidCallFunction(this, () => _utcDateTime.Second);
        public int Millisecond => _failFastValidator.IfValidCallFunction(this, () => _utcDateTime.Millisecond);

        /// <summary>
        /// DateTime.AddMilliseconds throws ArgumentOutOfRangeException if the result falls outside
        /// DateTime's range, and the same holds for the other Add methods.
        /// </summary>
        public UtcTime AddMilliseconds(double milliseconds)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime.AddMilliseconds(milliseconds)));
        public UtcTime AddSeconds(double seconds)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime.AddSeconds(seconds)));
        public UtcTime AddMinutes(double minutes)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime.AddMinutes(minutes)));
        public UtcTime AddHours(double hours)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime.AddHours(hours)));
        public UtcTime AddDays(double days)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime.AddDays(days)));
        /// <summary>
        /// DateTime.AddMonths clamps the day to the target month's length, so 31 January plus one
        /// month gives the last day of February.
        /// </summary>
        public UtcTime AddMonths(int months)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime.AddMonths(months)));
        public UtcTime AddYears(int years)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime.AddYears(years)));

        /// <summary>
        /// Shifts by a fixed TimeSpan, so unlike AddMonths there is no calendar clamping.
        /// </summary>
        public UtcTime AddPeriod(TimePeriod timePeriod)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime + timePeriod.TimeSpan));

        public UtcTime SubtractPeriod(TimePeriod timePeriod)
            => _failFastValidator.IfValidCallFunction(this, () => new UtcTime(_utcDateTime - timePeriod.TimeSpan));


        /// <summary>
        /// Rebuilds the argument from its whole-second components, dropping the sub-second part, so
        /// 12:00:05.750 becomes 12:00:05.000; the validator receives this instance, not the
        /// argument.
        /// </summary>
        public UtcTime StartOfSecond(UtcTime time)
             => _failFastValidator.IfValidCallFunction(this, () =>
             {
                 return new UtcTime(new Date(time.Year, time.Month, time.Day), new TimeOfDay(time.Hour, time.Minute, time.Second));
             });

        public bool IsValid => _isValid;
        public bool NotValid => !IsValid;

        /// <summary>
        /// Undefined and not valid are the same state.
        /// </summary>
        public bool IsUndefined => NotValid;

        //some protection for the case of undefined instance to prevent serialization to nothing
        public override string ToString() => ToString(RoundTripDateTimeFormat);
        /// <summary>
        /// Without a format string, DateTime uses its general pattern here, not the round-trip "o".
        /// </summary>
        public string ToString(IFormatProvider formatProvider) => UndefinedToString(_utcDateTime.ToString(formatProvider));
        /// <summary>
        /// A null format falls back to round-trip.
        /// </summary>
        public string ToString(string format)=> UndefinedToString(_utcDateTime.ToString(format ?? RoundTripDateTimeFormat));
        public string ToString(string format, IFormatProvider formatProvider)
            => UndefinedToString(_utcDateTime.ToString(format ?? RoundTripDateTimeFormat, formatProvider));

        /// <summary>
        /// The already formatted value is discarded for an undefined instance, so every ToString
        /// overload returns "UtcTime.Undefined" whatever format is asked for.
        /// </summary>
        private string UndefinedToString(string toString)
        {
            if(IsUndefined)
            {
                return $"{nameof(UtcTime)}.{nameof(Undefined)}";
            }
            return toString;
        }

        public static bool TryParse(string utcTimeString, out UtcTime utcTime)
        {
            // AdjustToUniversal converts strings that carry an offset, so
            // "2020-01-01T02:00:00+02:00" yields 00:00 UTC; strings without an offset stay
            // unconverted and are then treated as UTC by SpecifyKind.
            var success = DateTime.TryParse(utcTimeString, CultureInfo.InvariantCulture, 
                DateTimeStyles.AdjustToUniversal, out var dateTime);
            if(success)
            {
                utcTime = new UtcTime(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc));
                return success;
            }
            else
            {
                // On failure the out value is Undefined, not null.
                utcTime = Undefined;
                return success;
            }
        }
        public static UtcTime Parse(string utcTimeString)
        {
            // Throws FormatException for unparseable text and ArgumentNullException for null.
            var dateTime = DateTime.Parse(utcTimeString, CultureInfo.InvariantCulture, 
                DateTimeStyles.AdjustToUniversal);
            return new UtcTime(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc));
        }
        public int CompareTo(UtcTime other)
        {
            // Null sorts before every instance; an undefined one compares as DateTime.MinValue and
            // so sorts before any later time.
            if (other == null)
                return 1;

            return _utcDateTime.CompareTo(other._utcDateTime);
        }
        public int CompareTo(object obj)
        {
            // Null or any other type falls through to the ArgumentException.
            if(obj is UtcTime utcTime)
            {
                return CompareTo(utcTime);
            }
            throw new ArgumentException("Object is not IComparable to UtcTime.");
        }
        /// <summary>
        /// Lifted comparison on nullable DateTime is false when either side is null, which
        /// short-circuits before Validator.Valid runs; the same applies to the other three
        /// operators.
        /// </summary>
        public static bool operator <(UtcTime lhs, UtcTime rhs)
            => lhs?._utcDateTime < rhs?._utcDateTime && Validator.Valid(lhs, rhs);
        public static bool operator >(UtcTime lhs, UtcTime rhs)
            => lhs?._utcDateTime > rhs?._utcDateTime && Validator.Valid(lhs, rhs);
        public static bool operator <=(UtcTime lhs, UtcTime rhs)
            => lhs?._utcDateTime <= rhs?._utcDateTime && Validator.Valid(lhs, rhs);
        public static bool operator >=(UtcTime lhs, UtcTime rhs)
            => lhs?._utcDateTime >= rhs?._utcDateTime && Validator.Valid(lhs, rhs);

        /// <summary>
        /// Compares ticks only, so the validity flag plays no part; a null argument gives false.
        /// </summary>
        public bool Equals(UtcTime other)        
            => _utcDateTime == other?._utcDateTime;

        public override bool Equals(object obj)
            => Equals(obj as UtcTime);

        public static bool operator ==(UtcTime lhs, UtcTime rhs)
        {
            // Handles a null left operand here; a null right operand is handled by Equals.
            if(lhs is null)
                return rhs is null;
            else
                return lhs.Equals(rhs);

        }
        public static bool operator !=(UtcTime lhs, UtcTime rhs) => !(lhs == rhs);

        public static UtcTime operator +(UtcTime lhs, TimePeriod rhs)
        {
            // A null operand gives null instead of throwing, for both + and -.
            if(lhs != null && rhs != null)
            {
                return lhs.AddPeriod(rhs);
            }
            return null;
        }
        public static UtcTime operator -(UtcTime lhs, TimePeriod rhs)
        {
            if(lhs != null && rhs != null)
            {
                return lhs.SubtractPeriod(rhs);
            }
            return null;
        }

        public static TimePeriod operator -(UtcTime lhs, UtcTime rhs)
        {
            if(lhs != null && rhs != null)
            {
                // The operands go in reverse order, so a - b becomes new TimePeriod(b, a).
                return new TimePeriod(rhs, lhs);
            }
            return null;
        }
        /// <summary>
        /// Uses the same DateTime as Equals, so equal instances always hash alike.
        /// </summary>
        public override int GetHashCode() => _utcDateTime.GetHashCode();
    }
}
