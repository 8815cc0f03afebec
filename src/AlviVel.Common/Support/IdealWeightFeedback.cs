/*
 * Base for feedback that compares a current weight with an IdealWeight and sorts it into within
 * one week's change, overweight or underweight.
 */
using AlviVel.Common.Enums;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Support
{
    public abstract class IdealWeightFeedback
    {
        protected readonly Weight CurrentWeight;
        protected readonly IdealWeight  IdealWeight;

        protected IdealWeightFeedback(Weight currentWeight, IdealWeight idealWeight)
        {
            CurrentWeight = currentWeight;
            IdealWeight = idealWeight;
        }
        
        public bool IsWithinOneWeeksChange => IdealWeight.CurrentWeightIsWithinOneWeeksChange(CurrentWeight);

        public IdealFeedbackDifferenceFromIdeal DifferenceFromIdeal
        {
            get
            {
                // The band check runs first, so a weight just above the target but inside the band
                // reports WithinOneWeekOfChange rather than Overweight. Outside the band the
                // weights cannot be equal, so the final branch means below the target.
                if (IsWithinOneWeeksChange)
                    return IdealFeedbackDifferenceFromIdeal.WithinOneWeekOfChange;
                if (CurrentWeight.In(WeightUnit.Kilogram) > IdealWeight.Weight.In(WeightUnit.Kilogram))
                    return IdealFeedbackDifferenceFromIdeal.Overweight;
                return IdealFeedbackDifferenceFromIdeal.Underweight;
            }
        }
    }
}
