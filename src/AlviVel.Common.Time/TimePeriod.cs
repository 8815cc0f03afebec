/*
 * Wraps a TimeSpan as a span of time that can be built from whole units or from the gap between
 * two UtcTime values. Arithmetic and comparison operators forward to the inner TimeSpan and pass
 * nulls through: arithmetic returns null, and the ordering operators return false, when an operand
 * is null. TimeConvert.ToTimespan reads Ticks to turn a period back into a TimeSpan.
 */
using System;
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Common.Time
{
    public class TimePeriod : IComparable, IFormattable, IComparable<TimePeriod>, IEquatable<TimePeriod>
    {
        private TimeSpan _timeSpan;

        public TimePeriod()
        {
            this._timeSpan = new TimeSpan();
        }

        public TimePeriod(UtcTime startTime, UtcTime endTime)
        {
            // Both ends go through AreValid before their UtcDateTime is read.
            new FailFastValidator<UtcTime>().AreValid(startTime, endTime);

            // The length is end minus start, so an end before the start gives a negative period,
            // e.g. 10:00 to 09:30 is -00:30:00.
            this._timeSpan = endTime.UtcDateTime - startTime.UtcDateTime;
        }

        private TimePeriod(TimeSpan timeSpan)
        {
            this._timeSpan = timeSpan;
        }

        public static TimePeriod FromDays(int days)
        {
            // FromDays and FromHours can exceed TimeSpan's range for large counts, and the
            // framework then throws; minutes and smaller units fit any int.
            return new TimePeriod(TimeSpan.FromDays(days));
        }

        public static TimePeriod FromHours(int hours)
        {
            return new TimePeriod(TimeSpan.FromHours(hours));
        }
        public static TimePeriod FromMinutes(int minutes)
        {
            return new TimePeriod(TimeSpan.FromMinutes(minutes));
        }

        public static TimePeriod FromSeconds(int seconds)
        {
            return new TimePeriod(TimeSpan.FromSeconds(seconds));
        }

        public static TimePeriod FromMilliseconds(int milliseconds)
        {
            return new TimePeriod(TimeSpan.FromMilliseconds(milliseconds));
        }

        internal TimeSpan TimeSpan
        {
            get { return this._timeSpan; }
        }

        /// <summary>
        /// These are component parts, not totals: for 90 minutes Hours is 1 and Minutes is 30,
        /// while TotalMinutes is 90.
        /// </summary>
        public int Days
        {
            get { return this._timeSpan.Days; }
        }

        public int Hours
        {
            get { return this._timeSpan.Hours; }
        }

        public int Minutes
        {
            get { return this._timeSpan.Minutes; }
        }

        public int Seconds
        {
            get { return this._timeSpan.Seconds; }
        }

        public int Milliseconds
        {
            get { return this._timeSpan.Milliseconds; }
        }

        public double TotalDays
        {
            get { return this._timeSpan.TotalDays; }
        }

        public double TotalHours
        {
            get { return this._timeSpan.TotalHours; }
        }

        public double TotalMinutes
        {
            get { return this._timeSpan.TotalMinutes; }
        }

        public double TotalSeconds
        {
            get { return this._timeSpan.TotalSeconds; }
        }

        public double TotalMilliseconds
        {
            get { return this._timeSpan.TotalMilliseconds; }
        }
        
        /// <summary>
        /// This is the full-precision length in 100-nanosecond ticks, and TimeConvert.ToTimespan
        /// rebuilds a TimeSpan from it.
        /// </summary>
        public long Ticks
        {
            get { return this._timeSpan.Ticks; }
        }

        public override string ToString()
        {
            return this._timeSpan.ToString();
        }

        public string ToString(string format)
        {
            return this._timeSpan.ToString(format);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return this._timeSpan.ToString(format, formatProvider);
        }

        public int CompareTo(TimePeriod other)
        {
            // The null check goes through object so it does not recurse into the overloaded ==; a
            // null other sorts first, and equal spans compare as 0.
            return (object)other == null ? 1 : this._timeSpan.CompareTo(other._timeSpan);
        }

        public int CompareTo(object obj)
        {
            // Any argument that is not a TimePeriod, including null, falls through to the
            // exception.
            var otherTimePeriod = obj as TimePeriod;
            if ((object)otherTimePeriod != null)
            {
                return this.CompareTo(otherTimePeriod);
            }

            throw new ArgumentException("Object is not IComparable to TimePeriod.");
        }

        public static bool operator <(TimePeriod lhs, TimePeriod rhs)
        {
            // This is a lifted nullable comparison: a null on either side makes every ordering
            // operator return false, so null is neither less nor greater.
            return lhs?._timeSpan < rhs?._timeSpan;
        }

        public static bool operator >(TimePeriod lhs, TimePeriod rhs)
        {
            return lhs?._timeSpan > rhs?._timeSpan;
        }

        public static bool operator <=(TimePeriod lhs, TimePeriod rhs)
        {
            return lhs?._timeSpan <= rhs?._timeSpan;
        }

        public static bool operator >=(TimePeriod lhs, TimePeriod rhs)
        {
            return lhs?._timeSpan >= rhs?._timeSpan;
        }

        public bool Equals(TimePeriod other)
        {
            return this._timeSpan == other?._timeSpan;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as TimePeriod);
        }

        public static bool operator ==(TimePeriod lhs, TimePeriod rhs)
        {
            // Null equals only null; otherwise Equals compares the two spans by value.
            return lhs?.Equals(rhs) ?? (object)rhs == null;
        }

        public static bool operator !=(TimePeriod lhs, TimePeriod rhs)
        {
            return !(lhs == rhs);
        }

        public static TimePeriod operator +(TimePeriod lhs, TimePeriod rhs)
        {
            if ((object)lhs != null && (object)rhs != null)
            {
                // Adding beyond TimeSpan's range throws OverflowException, while a null operand
                // yields null rather than an exception.
                return new TimePeriod(lhs._timeSpan + rhs._timeSpan);
            }

            return null;
        }

        public static TimePeriod operator -(TimePeriod lhs, TimePeriod rhs)
        {
            if ((object)lhs != null && (object)rhs != null)
            {
                // Subtraction can go negative, e.g. 30 minutes minus 1 hour is -00:30:00.
                return new TimePeriod(lhs._timeSpan - rhs._timeSpan);
            }

            return null;
        }

        public static TimePeriod operator *(TimePeriod lhs, double rhs)
        {
            if ((object)lhs != null)
            {
                // For example, one hour times 1.5 is 01:30:00; a null period yields null.
                return new TimePeriod(lhs._timeSpan * rhs);
            }

            return null;
        }

        public static TimePeriod operator *(double lhs, TimePeriod rhs)
        {
            if ((object)rhs != null)
            {
                return new TimePeriod(rhs._timeSpan * lhs);
            }

            return null;
        }

        public static TimePeriod operator /(TimePeriod lhs, double rhs)
        {
            if ((object)lhs != null)
            {
                // Division is by a number, not by another period, e.g. 90 minutes divided by 2 is
                // 00:45:00.
                return new TimePeriod(lhs._timeSpan / rhs);
            }

            return null;
        }

        public override int GetHashCode()
        {
            // The hash comes from the inner span, so periods that are equal under Equals share a
            // hash code.
            return this._timeSpan.GetHashCode();
        }
    }
}
