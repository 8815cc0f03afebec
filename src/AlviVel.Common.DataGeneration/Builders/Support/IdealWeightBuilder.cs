/*
 * Collects a target Weight, the Date it was set, an initial Weight and a proportional weekly
 * change, and hands all four to the IdealWeight constructor when Build is called.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class IdealWeightBuilder : IBuilder<IdealWeight>
    {
        private Weight _weight;
        private Date _dateSet;
        private Weight _initialWeight;
        /// <summary>
        /// Stored as given, with no range or sign check, and defaults to 0.0.
        /// </summary>
        private double _proportionalWeeklyChange;
        public IdealWeightBuilder WithWeight(Weight weight)
        {
            _weight = weight;
            return this;
        }

        public IdealWeightBuilder WithDateSet(Date dateSet)
        {
            _dateSet = dateSet;
            return this;
        }

        public IdealWeightBuilder WithInitialWeight(Weight initialWeight)
        {
            _initialWeight = initialWeight;
            return this;
        }

        public IdealWeightBuilder WithProportionalWeeklyChange(double proportionalWeeklyChange)
        {
            _proportionalWeeklyChange = proportionalWeeklyChange;
            return this;
        }

        public IdealWeight Build()
        {
            // The two Weight arguments sit first and third, so swapping them would still compile.
            return new IdealWeight(_weight, _dateSet, _initialWeight, _proportionalWeeklyChange);
        }
    }
}
