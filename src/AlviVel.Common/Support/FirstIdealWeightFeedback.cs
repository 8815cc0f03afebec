/*
 * Subclass of IdealWeightFeedback that adds only null checks on the current and ideal weights, and
 * these run after the base constructor.
 */
using System;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Support
{
    public class FirstIdealWeightFeedback : IdealWeightFeedback
    {
        public FirstIdealWeightFeedback(Weight currentWeight, IdealWeight idealWeight) : base(currentWeight, idealWeight)
        {
            if (currentWeight == null) { throw new ArgumentNullException(nameof(currentWeight)); }

            if (idealWeight == null) { throw new ArgumentNullException(nameof(idealWeight)); }
        }
    }
}
