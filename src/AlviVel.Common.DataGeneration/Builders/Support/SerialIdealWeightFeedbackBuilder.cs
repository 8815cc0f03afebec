/*
 * Gathers a current weight and date, a previous weight and date, and an IdealWeight. It passes
 * them to the SerialIdealWeightFeedback constructor in this order: the current pair, the previous
 * pair, then the ideal weight.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class SerialIdealWeightFeedbackBuilder : IBuilder<SerialIdealWeightFeedback>
    {
        private Weight _currentWeight;
        private Date _currentDate;
        /// <summary>
        /// The builder does not require the previous date to be earlier than the current one; both
        /// dates and both weights are passed exactly as set.
        /// </summary>
        private Weight _previousWeight;
        private Date _previousDate;
        private IdealWeight _idealWeight;

        public SerialIdealWeightFeedbackBuilder WithCurrentWeight(Weight currentWeight)
        {
            _currentWeight = currentWeight;
            return this;
        }

        public SerialIdealWeightFeedbackBuilder WithCurrentDate(Date currentDate)
        {
            _currentDate = currentDate;
            return this;
        }

        public SerialIdealWeightFeedbackBuilder WithPreviousWeight(Weight previousWeight)
        {
            _previousWeight = previousWeight;
            return this;
        }

        public SerialIdealWeightFeedbackBuilder WithPreviousDate(Date previousDate)
        {
            _previousDate = previousDate;
            return this;
        }

        public SerialIdealWeightFeedbackBuilder WithIdealWeight(IdealWeight idealWeight)
        {
            _idealWeight = idealWeight;
            return this;
        }

        public SerialIdealWeightFeedback Build()
        {
            // Swapping the current and previous pairs here would still compile, since both pairs
            // have the same types.
            return new SerialIdealWeightFeedback(_currentWeight, _currentDate, _previousWeight, _previousDate, _idealWeight);
        }
    }
}
