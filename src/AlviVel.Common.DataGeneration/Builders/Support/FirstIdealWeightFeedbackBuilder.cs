/*
 * Pairs a current Weight with an IdealWeight and passes both to the FirstIdealWeightFeedback
 * constructor; IdealWeightBuilder can produce the second argument. Fields that are never set keep
 * their types' defaults.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class FirstIdealWeightFeedbackBuilder : IBuilder<FirstIdealWeightFeedback>
    {
        private Weight _currentWeight;
        private IdealWeight _idealWeight;

        public FirstIdealWeightFeedbackBuilder WithCurrentWeight(Weight currentWeight)
        {
            _currentWeight = currentWeight;
            return this;
        }

        public FirstIdealWeightFeedbackBuilder WithIdealWeight(IdealWeight idealWeight)
        {
            _idealWeight = idealWeight;
            return this;
        }

        public FirstIdealWeightFeedback Build()
        {
            return new FirstIdealWeightFeedback(_currentWeight, _idealWeight);
        }
    }
}
