using System;
using AlviVel.Common.Enums;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Support
{
    /// <summary>
    ///     Represents a weight and the relationship to its ideal weight, as well as being compared with a previous weight.
    /// </summary>
    /// <remarks>
    ///     The previous weight must not be for the same day. Ensure current and previous weights are not duplicates of each
    ///     other.
    /// </remarks>
    public class SerialIdealWeightFeedback : IdealWeightFeedback
    {
        private readonly Date _currentDate;
        private readonly Weight _previousWeight;
        private readonly Date _previousDate;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="currentWeight">The latest weight recorded for the subject.</param>
        /// <param name="currentDate">The date the latest weight was recorded.</param>
        /// <param name="previousWeight">The last weight recorded for the subject.</param>
        /// <param name="previousDate">The date the last weight was recorded.</param>
        /// <param name="idealWeight">The recommended weight for the subject.</param>
        /// <exception cref="ArgumentNullException">Thrown when any parameter is null.</exception>
        /// <exception cref="ArgumentException">Thrown when previous date is the same as current date.</exception>
        public SerialIdealWeightFeedback(Weight currentWeight, Date currentDate, Weight previousWeight,
            Date previousDate, IdealWeight idealWeight) : base(currentWeight, idealWeight)
        {
            if (currentWeight == null)
            {
                throw new ArgumentNullException(nameof(currentWeight));
            }

            if (currentDate == null)
            {
                throw new ArgumentNullException(nameof(currentDate));
            }

            if (previousWeight == null)
            {
                throw new ArgumentNullException(nameof(previousWeight));
            }

            if (previousDate == null)
            {
                throw new ArgumentNullException(nameof(previousDate));
            }

            if (idealWeight == null)
            {
                throw new ArgumentNullException(nameof(idealWeight));
            }

            // Date equality decides this check, so two different Date instances for the same day
            // are only rejected if Date compares by value. Without it, NumberOfDaysForLastChange
            // would be zero and the weekly rate would divide by it.
            if (currentDate == previousDate)
            {
                throw new ArgumentException("Cannot have feedback for two weights on the same day.");
            }

            _currentDate = currentDate;
            _previousWeight = previousWeight;
            _previousDate = previousDate;
        }

        /// <summary>
        ///     Determines if the the reduction in weight of the subject is too slow given the ideal weight.
        /// </summary>
        public bool IsTooSlow
        {
            // The 0.001 kg margin keeps a rate sitting on the lower bound, give or take rounding,
            // from counting as too slow.
            get { return AbsoluteLatestWeeklyWeightChangeInKg < MinimumAbsoluteIdealWeeklyWeightChangeInKg - ToleranceOnWeightInKgForComparisons; }
        }

        /// <summary>
        ///     Determines if the the reduction in weight of the subject is too fast given the ideal weight.
        /// </summary>
        public bool IsTooFast
        {
            // The 0.001 kg margin keeps a rate sitting on the upper bound, give or take rounding,
            // from counting as too fast.
            get { return AbsoluteLatestWeeklyWeightChangeInKg > MaximumAbsoluteIdealWeeklyWeightChangeInKg + ToleranceOnWeightInKgForComparisons; }
        }

        /// <summary>
        ///     The direction the subject has changed in weight compared with the ideal weight.
        /// </summary>
        public IdealFeedbackDirection FeedbackDirection
        {
            get
            {
                if (IsMovingTowardsIdealWeight)
                {
                    return IdealFeedbackDirection.Towards;
                }

                if (IsMovingAwayFromIdealWeight)
                {
                    return IdealFeedbackDirection.AwayFrom;
                }

                return IdealFeedbackDirection.NoChange;
            }
        }

        /// <summary>
        ///     Provides a label for the feedback categories the subject has fallen into.
        /// </summary>
        public IdealFeedbackCategory FeedbackCategory
        {
            get
            {
                // Being within one week's change of the ideal weight outranks direction and speed,
                // so a subject near the ideal is Perfect even while moving away.
                if (IsWithinOneWeeksChange)
                {
                    return IdealFeedbackCategory.Perfect;
                }

                if (IsMovingTowardsIdealWeight)
                {
                    if (IsTooSlow)
                    {
                        return IdealFeedbackCategory.SlowProgress;
                    }

                    if (IsTooFast)
                    {
                        return IdealFeedbackCategory.Careful;
                    }

                    return IdealFeedbackCategory.GoodProgress;
                }

                // Moving away too fast is a Warning, while moving away at any slower rate is Oops.
                // Neither the slow-progress nor the good-progress band applies to moving away.
                if (IsMovingAwayFromIdealWeight)
                {
                    if (IsTooFast)
                    {
                        return IdealFeedbackCategory.Warning;
                    }

                    return IdealFeedbackCategory.Oops;
                }

                // This is reached only when current and previous weights are the same distance
                // from the ideal, for example an unchanged weight.
                return IdealFeedbackCategory.NoProgress;
            }
        }

        /// <summary>
        ///     The difference in weight between the current weight entry and previous.
        /// </summary>
        public WeightChange WeightChange =>
            WeightChange.From(WeightUnit.Kilogram, CurrentWeightInKg - PreviousWeightInKg) ??
            throw new InvalidOperationException(
                "[NullGuard] Return value of property 'AlviVel.Common.UnitOfMeasure.WeightChange AlviVel.Common.Support.SerialIdealWeightFeedback::WeightChange()' is null.");


        /// <summary>
        ///     The number of days since the last weight entry was recorded.
        /// </summary>
        public int NumberOfDaysForLastChange => _currentDate.NumberOfDaysSince(_previousDate);

        private double CurrentWeightInKg => CurrentWeight.In(WeightUnit.Kilogram);

        private double PreviousWeightInKg => _previousWeight.In(WeightUnit.Kilogram);

        private double IdealWeightInKg => IdealWeight.Weight.In(WeightUnit.Kilogram);

        private double AbsoluteIdealWeeklyWeightChangeInKg =>
            IdealWeight.AbsoluteWeeklyWeightChange.In(WeightUnit.Kilogram);

        /// <summary>
        /// The band is widened by the tolerance relative to the ideal proportional change. For
        /// example, with a proportional change of 0.01 and an ideal change of 0.2 kg a week, the
        /// bounds are 0.2 × (1 − 0.5) = 0.1 kg and 0.2 × 1.5 = 0.3 kg. If the proportional change
        /// is zero, the result is infinite or NaN.
        /// </summary>
        private double MinimumAbsoluteIdealWeeklyWeightChangeInKg =>
            AbsoluteIdealWeeklyWeightChangeInKg * (1 - ToleranceOnWeeklWeightChange/IdealWeight.ProportionalWeeklyChange);

        private double MaximumAbsoluteIdealWeeklyWeightChangeInKg =>
            AbsoluteIdealWeeklyWeightChangeInKg * (1 + ToleranceOnWeeklWeightChange/IdealWeight.ProportionalWeeklyChange);

        /// <summary>
        /// The change is scaled to a weekly rate. For example, −0.6 kg over 14 days gives |−0.6 × 7
        /// / 14| = 0.3 kg a week. The sign is dropped, so direction comes only from the towards and
        /// away checks.
        /// </summary>
        private double AbsoluteLatestWeeklyWeightChangeInKg =>
            Math.Abs((CurrentWeightInKg - PreviousWeightInKg)*7/NumberOfDaysForLastChange);

        /// <summary>
        /// Direction is judged by distance to the ideal weight, so a gain counts as moving towards
        /// the ideal for an underweight subject.
        /// </summary>
        private bool IsMovingTowardsIdealWeight =>
            Math.Abs(CurrentWeightInKg - IdealWeightInKg) < Math.Abs(PreviousWeightInKg - IdealWeightInKg);

        private bool IsMovingAwayFromIdealWeight =>
            Math.Abs(CurrentWeightInKg - IdealWeightInKg) > Math.Abs(PreviousWeightInKg - IdealWeightInKg);

        private const double ToleranceOnWeightInKgForComparisons = 0.001;

        private const double ToleranceOnWeeklWeightChange = 0.005;
    }
}
