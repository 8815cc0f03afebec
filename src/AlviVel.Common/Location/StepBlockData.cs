/*
 * Pairs a required UTC timestamp with a step count for one block of data.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Location
{
    public class StepBlockData
    {
        private readonly UtcTime _dataTime;
        public UtcTime DataTime => _dataTime ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Location.StepBlockData::DataTime()' is null.");

        public int Steps { get; }

        /// <summary>
        /// Only dataTime is null-checked; steps is stored as given, so negative counts are not
        /// rejected.
        /// </summary>
        public StepBlockData(UtcTime dataTime, int steps)
        {
            if (dataTime == null) throw new ArgumentNullException(nameof(dataTime), $"[NullGuard] {nameof(dataTime)} is null.");

            _dataTime = dataTime;
            Steps = steps;
        }
    }
}
