/*
 * Represents a time within one day, up to and including 24:00:00, stored as a UTC DateTime on
 * DateTime.MinValue's date. The end of day is kept as midnight of the following day, and Hour and
 * ToString() turn that back into 24. Factories and Add methods send every result through the
 * private constructor, which rejects anything past 24:00:00, so arithmetic never wraps into
 * another day. Equality, hashing and ordering compare the stored DateTime.
 */
using System;

namespace AlviVel.Common.Time
{
    public class TimeOfDay : IComparable, IFormattable, IComparable<TimeOfDay>, IEquatable<TimeOfDay>
    {
        private const int HoursPerDay = 24;

        private const int MinutesPerDay = 1440;

        private const int SecondsPerDay = 86400;

        /// <summary>
        /// It is UTC and falls on 0001-01-01, except for 24:00:00, which sits at 0001-01-02
        /// 00:00:00.
        /// </summary>
        private DateTime _timeOfDayDateTime;

        public TimeOfDay(int hour, int minute, int second)
        {
            var newDay = DateTime.MinValue.Day;

            // Check if this is 24:00:00 which is the end of the day.
            if (hour == HoursPerDay && minute == 0 && second == 0)
            {
                // 24:00:00 becomes 00:00:00 on the next day, so TimeOfDay(24,0,0) is stored as day
                // 2, hour 0; any other out-of-range part is rejected by the DateTime constructor.
                newDay++;
                hour = 0;
            }

            this._timeOfDayDateTime = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, newDay, hour,
                minute, second, DateTimeKind.Utc);
        }

        private TimeOfDay(DateTime timeOfDayDateTime)
        {
            if (timeOfDayDateTime.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException($"DateTime with a kind {timeOfDayDateTime.Kind} supplied, expected UTC.");
            }

            // Exactly 24:00:00 is still allowed, but one tick more is not; results before midnight
            // never get here because DateTime arithmetic already throws below its minimum.
            if (timeOfDayDateTime > DateTime.MinValue.AddDays(1))
            {
                throw new ArgumentOutOfRangeException("The resulting TimeOfDay is out of range as the time is greater than 24 hours.");
            }

            this._timeOfDayDateTime = timeOfDayDateTime;
        }

        public static TimeOfDay FromHours(double hours)
        {
            if (hours > HoursPerDay || hours < 0)
            {
                throw new ArgumentException("hours");
            }

            // Fractions carry through, e.g. FromHours(1.5) gives 01:30:00; sub-second remainders
            // stay in the stored value and affect equality, though Second and ToString() hide
            // them.
            return new TimeOfDay(0, 0, 0).AddHours(hours);
        }

        public static TimeOfDay FromMinutes(double minutes)
        {
            if (minutes > MinutesPerDay || minutes < 0)
            {
                throw new ArgumentException("minutes");
            }

            return new TimeOfDay(0, 0, 0).AddMinutes(minutes);
        }

        public static TimeOfDay FromSeconds(int seconds)
        {
            if (seconds > SecondsPerDay || seconds < 0)
            {
                throw new ArgumentException("seconds");
            }

            return new TimeOfDay(0, 0, 0).AddSeconds(seconds);
        }

        public int Hour
        {
            get
            {
                // Any value on the second day can only be 24:00:00, so it reports 24; Minute and
                // Second read 0 for it.
                return this._timeOfDayDateTime.Day == DateTime.MinValue.Day
                    ? this._timeOfDayDateTime.Hour
                    : HoursPerDay;
            }
        }

        public int Minute
        {
            get { return this._timeOfDayDateTime.Minute; }
        }

        public int Second
        {
            get { return this._timeOfDayDateTime.Second; }
        }

        public TimeOfDay AddHours(double hours)
        {
            return new TimeOfDay(this._timeOfDayDateTime.AddHours(hours));
        }

        public TimeOfDay AddMinutes(double minutes)
        {
            return new TimeOfDay(this._timeOfDayDateTime.AddMinutes(minutes));
        }

        public TimeOfDay AddSeconds(double seconds)
        {
            return new TimeOfDay(this._timeOfDayDateTime.AddSeconds(seconds));
        }

        public override string ToString()
        {
            return this._timeOfDayDateTime.Day == DateTime.MinValue.Day ? this._timeOfDayDateTime.ToString("HH\\:mm\\:ss") : "24:00:00";
        }

        public string ToString(string format)
        {
            // This formats the stored DateTime directly, so unlike ToString() the end of day comes
            // out as hour 00 in a format such as HH.
            return this._timeOfDayDateTime.ToString(format);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return this._timeOfDayDateTime.ToString(format, formatProvider);
        }

        public int CompareTo(TimeOfDay other)
        {
            // Casting to object makes this a reference null check instead of a call to the
            // overloaded ==; a null other sorts first.
            return (object)other == null ? 1 : this._timeOfDayDateTime.CompareTo(other._timeOfDayDateTime);
        }

        public int CompareTo(object obj)
        {
            if (obj is TimeOfDay)
            {
                return this.CompareTo((TimeOfDay)obj);
            }

            throw new ArgumentException("Object is not comaprable to TimeOfDay.");
        }

        public static bool operator <(TimeOfDay lhs, TimeOfDay rhs)
        {
            // This is a lifted comparison on nullable DateTime: if either side is null the result
            // is false, for all four ordering operators.
            return lhs?._timeOfDayDateTime < rhs?._timeOfDayDateTime;
        }

        public static bool operator >(TimeOfDay lhs, TimeOfDay rhs)
        {
            return lhs?._timeOfDayDateTime > rhs?._timeOfDayDateTime;
        }

        public static bool operator <=(TimeOfDay lhs, TimeOfDay rhs)
        {
            return lhs?._timeOfDayDateTime <= rhs?._timeOfDayDateTime;
        }

        public static bool operator >=(TimeOfDay lhs, TimeOfDay rhs)
        {
            return lhs?._timeOfDayDateTime >= rhs?._timeOfDayDateTime;
        }

        public bool Equals(TimeOfDay other)
        {
            return this._timeOfDayDateTime == other?._timeOfDayDateTime;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as TimeOfDay);
        }

        public static bool operator ==(TimeOfDay lhs, TimeOfDay rhs)
        {
            // If lhs is null the two are equal only when rhs is null too; otherwise Equals
            // decides, and Equals(null) is false.
            return lhs?.Equals(rhs) ?? (object)rhs == null;
        }

        public static bool operator !=(TimeOfDay lhs, TimeOfDay rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode()
        {
            return this._timeOfDayDateTime.GetHashCode();
        }

        public bool IsStartOfDay
        {
            get { return this == StartOfDay; }
        }

        public bool IsEndOfDay
        {
            get { return this == EndOfDay; }
        }

        public static TimeOfDay StartOfDay
        {
            get { return new TimeOfDay(0, 0, 0); }
        }

        public static TimeOfDay EndOfDay
        {
            get { return new TimeOfDay(HoursPerDay, 0, 0); }
        }

        public static TimeOfDay Midday
        {
            get { return new TimeOfDay(12, 0, 0); }
        }
    }
}
