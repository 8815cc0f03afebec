/*
 * Wraps a dog's birth date with a flag marking whether the day of the month was guessed.
 * CreateValid builds an instance from a local birth time and rejects dates after today in that
 * time's own zone. WithGuessedDay builds a fresh flagged instance on the fifteenth of a given year
 * and month. IsValid is always true, so validation never rejects an instance. Equality covers the
 * date, the flag and validity.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Validation;
using AlviVel.Common.Time;
using AlviVel.Guards;
using Guard = AlviVel.Guards.Guard;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias(nameof(DateOfBirth))]
    public class DateOfBirth : IValidatable
    {
        /// <summary>
        /// When only year and month are known, the middle of the month is used as the day.
        /// </summary>
        private const int GuessedDay = 15;
        private readonly Date date;

        [JsonConstructor]
        public DateOfBirth(Date date, bool isDayGuessed = false)
        {
            if (date == null) { throw new ArgumentNullException(nameof(date)); }

            this.date = date;
            IsDayGuessed = isDayGuessed;
        }

        /// <summary>
        /// Reads nothing from the current instance; it always returns a new instance with
        /// IsDayGuessed set.
        /// </summary>
        public DateOfBirth WithGuessedDay(int year, int month)
        {
            var guessedDay = new Date(year, month, GuessedDay);
            return new DateOfBirth(guessedDay, true).NullGuard();
        }

        public static DateOfBirth CreateValid(LocalTime birthTime, ITimeNow timeNow)
        {
            if (birthTime == null) { throw new ArgumentNullException(nameof(birthTime)); }

            if (timeNow == null) { throw new ArgumentNullException(nameof(timeNow)); }

            // "Today" is taken in the birth time's own time zone. A birth date of today is
            // accepted; any later date throws.
            if (birthTime.Date > timeNow.DateNow(birthTime.TimeZoneInfo)) { throw new ArgumentException(); }

            return new DateOfBirth(birthTime.Date).NullGuard();
        }

        public Date Date => date;
        public bool IsDayGuessed { get; }

        public bool IsValid => true;

        /// <summary>
        /// The parameter hides the field's name; the Date property still refers to the birth date,
        /// so the result counts days from birth to the given date.
        /// </summary>
        public int AgeInDaysOn(Date date)
        {
            if (date == null) { throw new ArgumentNullException(nameof(date)); }

            return date.NumberOfDaysSince(Date);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { throw new ArgumentNullException(nameof(obj)); }

            return obj is DateOfBirth other && EqualityComparer<Date>.Default.Equals(Date, other.Date) && IsDayGuessed == other.IsDayGuessed && IsValid == other.IsValid;
        }

        public override int GetHashCode()
        {
            var hashCode = 1495206365;
            // IsValid is constant, so only the date and the guessed flag actually vary the hash.
            hashCode = ((hashCode * -1521134295) + EqualityComparer<Date>.Default.GetHashCode(Date)) * -1521134295 + IsDayGuessed.GetHashCode();
            hashCode = (hashCode * -1521134295) + IsValid.GetHashCode();
            return hashCode;
        }
    }
}
