/*
 * Pairs a calendar date with a non-null value of type T, exposed as an entry keyed by that date.
 * Entries sort by date alone, so two entries on the same day compare as 0 even when their values
 * differ. Equality needs both the date and the value to match, against another DayEntry or any
 * other IEntry<Date, T>, and the hash combines the same two parts.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Guards;
using Guard = AlviVel.Guards.Guard;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias("DayEntry")]
    public class DayEntry<T> : IEntry<Date, T>, IComparable, IEquatable<IEntry<Date, T>>
    {
        private readonly Date date;
        private readonly T value;

        [JsonConstructor]
        public DayEntry(Date date, T value)
        {
            if (date == null) { throw new ArgumentNullException(nameof(date)); }

            // For a value-type T this check can never fire.
            if (value == null) { throw new ArgumentNullException(nameof(value)); }

            this.date = date;
            this.value = value;
        }

        /// <summary>
        /// Copies the key and value of any entry implementation into a DayEntry.
        /// </summary>
        public DayEntry(IEntry<Date, T> dayEntry)
        {
            if (dayEntry == null) { throw new ArgumentNullException(nameof(dayEntry)); }

            date = dayEntry.Key;
            value = dayEntry.Value;
        }

        /// <summary>
        /// Date already carries the same value, so the date is written to JSON once.
        /// </summary>
        [JsonIgnore]
        public Date Key => Date.NullGuard();
        public Date Date => date;
        public T Value => value.NullGuard();

        public int CompareTo(IEntry<Date, T> other)
        {
            if (other == null) { throw new ArgumentNullException(nameof(other)); }

            // Only the key takes part in ordering.
            return Key.CompareTo(other.Key);
        }

        public int CompareTo(object obj)
        {
            if (obj == null) { throw new ArgumentNullException(nameof(obj)); }

            // Objects that are not date entries throw instead of sorting.
            if (obj is IEntry<Date, T> other) { return CompareTo(other); }

            throw new ArgumentException("Object is not comparable to IEntry.");
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { throw new ArgumentNullException(nameof(obj)); }

            if (obj == this) { return true; }

            if (obj is DayEntry<T> other)
            {
                // The value is compared by calling Equals on the other entry's value.
                return EqualityComparer<Date>.Default.Equals(Date, other.Key) && other.Value.Equals(Value);
            }

            if (obj is IEntry<Date, T> otherEntry)
            {
                return EqualityComparer<Date>.Default.Equals(Date, otherEntry.Key) && otherEntry.Value.Equals(Value);
            }

            return false;
        }

        public bool Equals(IEntry<Date, T> other)
        {
            if (other == null) { throw new ArgumentNullException(nameof(other)); }

            // Unlike the object overload, this one compares values with
            // EqualityComparer<T>.Default.
            return other != null && EqualityComparer<Date>.Default.Equals(Key, other.Key) && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            var hashCode = 2098246106;
            // Key and Value are mixed into the hash, so entries that are equal under Equals hash
            // alike.
            hashCode = ((hashCode * -1521134295) + EqualityComparer<Date>.Default.GetHashCode(Key)) * -1521134295 + EqualityComparer<T>.Default.GetHashCode(Value);
            return hashCode;
        }
    }
}
