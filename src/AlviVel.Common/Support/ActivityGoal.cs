/*
 * Works out a dog's activity goal in minutes for a given date. The constructor keeps breed, date
 * of birth, weight and any overridden goal from the dog settings. On returns the override when
 * there is one; otherwise it returns the recommended guideline from ExerciseGuidelines, which uses
 * the dog's age on that date and its weight in kilograms. Equality and hashing cover all four kept
 * values, so two goals built from identical inputs compare equal.
 */
using System;
using AlviVel.Common.Algorithms.Exercise;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.Support
{
    public class ActivityGoal : IEquatable<ActivityGoal>
    {
        public const int MinimumMinutes = 5;

        private readonly DogBreed _breed;
        private readonly DateOfBirth _dateOfBirth;
        private readonly Weight _weight;
        private readonly Maybe<int> overridden;

        public ActivityGoal(DogBreed breed, DateOfBirth dateOfBirth, Weight weight, DogSettings dogSettings)
        {
            if (breed == null) { throw new ArgumentNullException(nameof(breed)); }

            if (dateOfBirth == null) { throw new ArgumentNullException(nameof(dateOfBirth)); }

            if (weight == null) { throw new ArgumentNullException(nameof(weight)); }

            if (dogSettings == null) { throw new ArgumentNullException(nameof(dogSettings)); }

            _breed = breed;
            _dateOfBirth = dateOfBirth;
            _weight = weight;
            // Only the overridden goal is taken from the settings; no other setting affects the
            // result.
            overridden = dogSettings.OverriddenActivityGoalInMinutes;
        }

        public Maybe<int> Overridden => overridden;

        public int GetRecommendedOn(Date date)
        {
            if (date == null) { throw new ArgumentNullException(nameof(date)); }

            // Age is counted in complete average months from the birth date up to the requested
            // date, so the recommendation can change as the dog ages.
            var age = date.NumberOfCompleteAverageMonthsFrom(_dateOfBirth.Date);
            // Of the result, only Guideline is used; the stage part is dropped.
            return ExerciseGuidelines.GuidelineAndStage(age, _weight.In(WeightUnit.Kilogram), _breed, 0).Guideline;
        }

        public int On(Date date)
        {
            if (date == null) { throw new ArgumentNullException(nameof(date)); }

            // A set override always wins, whatever the date or the dog's age and weight.
            return IsOverridden ? Overridden.Value : GetRecommendedOn(date);
        }

        public bool IsOverridden => Overridden.HasValue;

        #region Equality members

        public bool Equals(ActivityGoal other)
        {
            // A null argument throws here rather than returning false.
            if (other == null) { throw new ArgumentNullException(nameof(other)); }

            if (ReferenceEquals(null, other)) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return Equals(_breed, other._breed) && Equals(_dateOfBirth, other._dateOfBirth) && Equals(_weight, other._weight) && Overridden.Equals(other.Overridden);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { throw new ArgumentNullException(nameof(obj)); }

            return obj != null && (ReferenceEquals(this, obj) || obj.GetType() == GetType() && Equals((ActivityGoal) obj));
        }

        /// <summary>
        /// Each field's hash is multiplied by 397 and XORed with the next, inside unchecked so
        /// overflow wraps instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = _breed != null ? _breed.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (_dateOfBirth != null ? _dateOfBirth.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_weight != null ? _weight.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Overridden.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
