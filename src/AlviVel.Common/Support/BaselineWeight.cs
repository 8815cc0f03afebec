/*
 * Records a reference weight with the date it was set. Each later weight entry is checked against
 * it, and a warning fires when the entry lies outside the band of plus or minus ten percent.
 */
using System;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias(nameof(BaselineWeight))]
    public class BaselineWeight
    {
        /// <summary>
        /// The small kilogram tolerance widens the band slightly so that rounding in unit
        /// conversion does not trigger a warning at the exact edge.
        /// </summary>
        private const double ToleranceOnWeightInKgForComparisons = 0.001;
        private const double proportionalDifferenceBeforeTrigger = 0.1;

        private readonly Weight weight;
        private readonly Date setOn;

        public BaselineWeight(Weight weight, Date setOn)
        {
            if (weight == null) { throw new ArgumentNullException(nameof(weight)); }

            if (setOn == null) { throw new ArgumentNullException(nameof(setOn)); }

            this.weight = weight;
            this.setOn = setOn;
        }

        public Weight Weight => weight;
        public Date SetOn => setOn;

        public bool WeightWarningIsTriggered(Weight weightEntry)
        {
            if (weightEntry == null) { throw new ArgumentNullException(nameof(weightEntry)); }

            var entryWeightInKg = weightEntry.In(WeightUnit.Kilogram);
            // Both values are in kilograms. Example: a 20 kg baseline gives bounds 17.999 and
            // 22.001, so an entry of 17.9 kg triggers and one of 18 kg does not.
            var minimumBound = (BaselineWeightInKg * (1 - proportionalDifferenceBeforeTrigger)) - ToleranceOnWeightInKgForComparisons;
            var maximumBound = (BaselineWeightInKg * (1 + proportionalDifferenceBeforeTrigger)) + ToleranceOnWeightInKgForComparisons;
            return (entryWeightInKg < minimumBound) || (entryWeightInKg > maximumBound);
        }

        private double BaselineWeightInKg => Weight.In(WeightUnit.Kilogram);
    }
}
