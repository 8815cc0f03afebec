/*
 * Holds a data time, a cumulative step count and a seconds-since-epoch value and passes them to
 * the StepCount constructor on Build.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class StepCountBuilder:IBuilder<StepCount>
    {
        private UtcTime _dataTime;
        /// <summary>
        /// Both counts are ints that start at 0 and are stored unchecked, and the builder does not
        /// relate the seconds value to the data time.
        /// </summary>
        private int _cumulativeStepCount;
        private int _secondsSinceEpoch;

        public StepCountBuilder WithDataTime(UtcTime dataTime)
        {
            _dataTime = dataTime;
            return this;
        }

        public StepCountBuilder WithCumulativeStepCount(int cumulativeStepCount)
        {
            _cumulativeStepCount = cumulativeStepCount;
            return this;
        }

        public StepCountBuilder WithSecondsSinceEpoch(int secondsSinceEpoch)
        {
            _secondsSinceEpoch = secondsSinceEpoch;
            return this;
        }

        public StepCount Build()
        {
            return new StepCount(_dataTime, _cumulativeStepCount, _secondsSinceEpoch);
        }
    }
}
