/*
 * Holds a weight target with the date it was set, the starting weight and the fraction of that
 * starting weight to gain or lose each week. The weekly step in kilograms is fixed as starting
 * weight times that fraction. The methods use this step to check whether a current weight is
 * within one step of the target, to project a weight after some days of on-track progress, and to
 * work out the date the target is reached. All arithmetic is done in kilograms.
 */
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using System;
using static AlviVel.Common.UnitOfMeasure.WeightUnit;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias("IdealWeight")]
    public class IdealWeight
    {
        public IdealWeight(Weight weight, Date dateSet, Weight initialWeight, double proportionalWeeklyChange)
        {
            if (weight == null)
                throw new ArgumentNullException(nameof(weight));
            if (dateSet == null)
                throw new ArgumentNullException(nameof(dateSet));
            if (initialWeight == null)
                throw new ArgumentNullException(nameof(initialWeight));

            if (weight.In(Kilogram) <= 0)
                throw new ArgumentOutOfRangeException(nameof(weight), "Ideal weight cannot be less than or equal to zero.");
            if (initialWeight.In(Kilogram) <= 0)
                throw new ArgumentOutOfRangeException(nameof(initialWeight), "Initial weight cannot be less than or equal to zero.");
            // A positive proportion keeps the weekly step above zero, which the target-date
            // calculation divides by.
            if (proportionalWeeklyChange <= 0)
                throw new ArgumentOutOfRangeException(nameof(proportionalWeeklyChange), "Proportional weekly change weight cannot be less than or equal to zero.");
            if (dateSet.IsUndefined)
                throw new ArgumentException("Date set is undefined.", nameof(dateSet));

            Weight = weight;
            DateSet = dateSet;
            InitialWeight = initialWeight;
            ProportionalWeeklyChange = proportionalWeeklyChange;
        }

        public Weight Weight { get; }
        public Date DateSet { get; }
        public Weight InitialWeight { get; }
        public double ProportionalWeeklyChange { get; }

        [JsonIgnore]
        public WeightChange AbsoluteWeeklyWeightChange => WeightChange.From(Kilogram, AbsoluteWeeklyWeightChangeInKg);

        public bool CurrentWeightIsWithinOneWeeksChange(Weight currentWeight)
        {
            if (currentWeight == null)
                throw new ArgumentNullException(nameof(currentWeight));

            // Example: with a 70 kg target, an 80 kg start and a proportion of 0.01, the step is
            // 0.8 kg, so current weights from 69.199 to 70.801 kg pass, the 0.001 kg tolerance
            // widening the band slightly.
            return Math.Abs(currentWeight.In(Kilogram) - IdealWeightInKg) <= AbsoluteWeeklyWeightChangeInKg + ToleranceOnWeightInKgForComparisons;
        }

        public Weight PredictedCurrentWeightIfOnTrackFromLastMeasurement(Weight lastMeasuredWeight, Date lastMeasurementDate, Date dateNow)
        {
            if (lastMeasuredWeight == null)
                throw new ArgumentNullException(nameof(lastMeasuredWeight));
            if (lastMeasurementDate == null)
                throw new ArgumentNullException(nameof(lastMeasurementDate));
            if (dateNow == null)
                throw new ArgumentNullException(nameof(dateNow));

            var lastMeasuredWeightInKg = lastMeasuredWeight.In(Kilogram);
            // This holds a count of days, which the next line divides by 7 to get weeks of
            // progress.
            var weeksSinceLastMeasurement = dateNow.NumberOfDaysSince(lastMeasurementDate);
            var expectedChangeInWeightInKg = AbsoluteWeeklyWeightChangeInKg * weeksSinceLastMeasurement / 7d;
            var totalChangeNeededInWeightInKg = IdealWeightInKg - lastMeasuredWeightInKg;

            // Progress is capped at the target, so overshooting is impossible. Example: at 0.8 kg
            // a week from 80 toward 70 kg, 100 days give about 11.4 kg, which is at least 10, so
            // 70 kg is returned.
            if (expectedChangeInWeightInKg >= Math.Abs(totalChangeNeededInWeightInKg)) {
                return Weight;
            }

            // The sign of the remaining distance sets the direction. After 14 days from 80 toward
            // 70 kg this gives 80 − 1.6 = 78.4 kg.
            return Weight.From(Kilogram, lastMeasuredWeightInKg + expectedChangeInWeightInKg * Math.Sign(totalChangeNeededInWeightInKg));
        }

        public Date TargetDateForIdealWeightBasedOnLastMeasurement(Weight lastMeasuredWeight, Date lastMeasurementDate)
        {
            if (lastMeasuredWeight == null)
                throw new ArgumentNullException(nameof(lastMeasuredWeight));
            if (lastMeasurementDate == null)
                throw new ArgumentNullException(nameof(lastMeasurementDate));

            var lastMeasuredWeightInKg = lastMeasuredWeight.In(Kilogram);
            // Example: 10 kg at 0.8 kg a week is 12.5 weeks, or 87.5 days, and the ceiling makes
            // that 88 days. A weight already at the target adds none.
            var numberOfWeeksTillIdealWeight = Math.Abs(IdealWeightInKg - lastMeasuredWeightInKg) / (AbsoluteWeeklyWeightChangeInKg);
            return lastMeasurementDate.AddDays((int)Math.Ceiling(numberOfWeeksTillIdealWeight * 7));
        }

        private const double ToleranceOnWeightInKgForComparisons = 0.001;
        private double IdealWeightInKg => Weight.In(Kilogram);
        private double InitialWeightInKg => InitialWeight.In(Kilogram);
        /// <summary>
        /// This uses the starting weight, not the latest one, so the step stays the same size for
        /// the whole plan.
        /// </summary>
        private double AbsoluteWeeklyWeightChangeInKg => InitialWeightInKg * ProportionalWeeklyChange;
    }
}
