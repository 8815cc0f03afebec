using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Support
{
    /// <summary>
    ///     Object which represents a step count as recorded by a steps device.
    /// </summary>
    public class StepCount
    {
        private readonly UtcTime _dataTime;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="dataTime">The time data was recorded.</param>
        /// <param name="cumulativeStepCount">The recorded step count.</param>
        /// <param name="secondsSinceEpoch">
        ///     The number of seconds between the data time and the epoch. See
        ///     https://developer.apple.com/documentation/coremotion/cmstepcounter/2877120-queryposition
        /// </param>
        /// <exception cref="ArgumentException">Thrown when either cumulative step count or seconds since epoch is negative.</exception>
        /// <exception cref="ArgumentNullException">Thrown when the data time is null.</exception>
        public StepCount(UtcTime dataTime, int cumulativeStepCount, int secondsSinceEpoch)
        {
            // Validation runs before dataTime is checked, so a negative count or offset is
            // reported first even when dataTime is also null. The exception message holds only the
            // parameter name.
            if (secondsSinceEpoch < 0)
            {
                throw new ArgumentException(nameof(secondsSinceEpoch));
            }

            if (cumulativeStepCount < 0)
            {
                throw new ArgumentException(nameof(cumulativeStepCount));
            }

            if (dataTime == null)
            {
                throw new ArgumentNullException(nameof(dataTime));
            }

            // A time that is present but undefined is rejected just like a null time.
            if (dataTime.IsUndefined)
            {
                throw new ArgumentException(nameof(dataTime));
            }

            _dataTime = dataTime;
            CumulativeStepCount = cumulativeStepCount;
            SecondsSinceEpoch = secondsSinceEpoch;
        }

        /// <summary>
        ///     The time data was recorded.
        /// </summary>
        public UtcTime DataTime => _dataTime ??
                                   throw new InvalidOperationException(
                                       "[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Support.StepCount::DataTime()' is null.");

        /// <summary>
        ///     The recorded cumulative step count.
        /// </summary>
        public int CumulativeStepCount { get; }

        /// <summary>
        /// Seconds between the data time and the epoch. The constructor guarantees the value is
        /// never negative.
        /// </summary>
        public int SecondsSinceEpoch { get; }
    }
}
