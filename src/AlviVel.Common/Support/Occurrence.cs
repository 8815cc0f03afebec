/*
 * Pairs a value with the UTC time it happened, exposed both as Time and as the Key of a time-keyed
 * entry. Ordering uses time alone, while equality needs both time and value to match, so two
 * occurrences at the same instant compare as 0 yet can be unequal. An instance can be copied from
 * any IEntry with a UtcTime key, and From builds one for an enum value.
 */
using Newtonsoft.Json;
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias("Occurrence")]
    public class Occurrence<T> : IOccurrence<T>, IEntry<UtcTime, T>, IComparable, IEquatable<Occurrence<T>>
    {
        [JsonConstructor]
        public Occurrence(UtcTime time, T value)
        {
            if (time == null) {
                throw new ArgumentNullException(nameof(time));
            }
            if (value == null) {
                throw new ArgumentNullException(nameof(value));
            }
            _time = time;
            _value = value;
        }

        /// <summary>
        /// This copies the key and value without the null checks of the main constructor.
        /// </summary>
        public Occurrence(IEntry<UtcTime, T> occurrence)
        {
            if (occurrence == null) {
                throw new ArgumentNullException(nameof(occurrence));
            }
            _time = occurrence.Key;
            _value = occurrence.Value;
        }

        /// <summary>
        /// The result's type parameter comes from TEnum, not from the class's own T.
        /// </summary>
        public static Occurrence<TEnum> From<TEnum>(UtcTime utcTime, TEnum enumValue) where TEnum : Enum
        {
            if (utcTime == null) {
                throw new ArgumentNullException(nameof(utcTime));
            }
            if (enumValue == null) {
                throw new ArgumentNullException(nameof(enumValue));
            }
            return new Occurrence<TEnum>(utcTime, enumValue);
        }

        /// <summary>
        /// Hidden from JSON because it repeats Time.
        /// </summary>
        [JsonIgnore]
        public UtcTime Key => Time;
        public UtcTime Time => _time;
        public T Value => _value;

        public int CompareTo(IEntry<UtcTime, T> other)
        {
            if (other == null) {
                throw new ArgumentNullException(nameof(other));
            }
            return Key.CompareTo(other.Key);
        }

        public int CompareTo(object obj)
        {
            if (obj == null) {
                throw new ArgumentNullException(nameof(obj));
            }
            // Any IEntry with the same key and value types is accepted, not only an Occurrence.
            // Anything else throws instead of being ordered.
            var other = obj as IEntry<UtcTime, T>;
            if (other == null)
                throw new ArgumentException("Object is not comparable to IEntry.");
            return CompareTo(other);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) {
                return false;
            }
            if (obj == this)
                return true;
            if (obj is Occurrence<T>)
                return Equals((Occurrence<T>) obj);
            // This lets an occurrence match one typed over object that holds an equal value at the
            // same time, using the other side's Value.Equals.
            if (obj is Occurrence<object>)
            {
                var other = obj as Occurrence<object>;
                return EqualityComparer<UtcTime>.Default.Equals(Time, other.Time) && other.Value.Equals(Value);
            }
            return false;
        }

        public bool Equals(Occurrence<T> other)
        {
            if (other == null) {
                return false;
            }
            return other != null && EqualityComparer<UtcTime>.Default.Equals(Time, other.Time) && 
                   EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            // This hashes the same two parts that Equals compares.
            var hashCode = 2098246106;
            hashCode = hashCode * -1521134295 + EqualityComparer<UtcTime>.Default.GetHashCode(Time);
            hashCode = hashCode * -1521134295 + EqualityComparer<T>.Default.GetHashCode(Value);
            return hashCode;
        }

        private readonly UtcTime _time;
        private readonly T _value;
    }
}
