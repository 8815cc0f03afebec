/*
 * Carries a step-count reading in flat form: FromDomain copies a StepBlock field by field, taking
 * DogId from its StepBlockId, and StepBlock's own constructor turns a DTO back into the domain
 * object.
 */
using System;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    /// <summary>
    /// One cumulative step-count reading from a dog's monitor.
    /// </summary>
    public class StepBlockDto
    {
        public Guid DogId { get; set; }

        public Guid MonitorId { get; set; }

        public UtcTime DataTime { get; set; }

        public int CumulativeStepCount { get; set; }

        public int SecondsSinceEpoch { get; set; }

        /// <summary>
        /// Undefined for a reading built straight from the monitor and not yet stored.
        /// </summary>
        public UtcTime CreatedAt { get; set; }

        /// <summary>
        /// When the server stored the reading.
        /// </summary>
        public UtcTime ServerTimestamp { get; set; }

        /// <summary>
        /// Throws ArgumentNullException on null; DataTime comes through the block's Id, so it
        /// matches the key the block was built with.
        /// </summary>
        public static StepBlockDto FromDomain(StepBlock stepBlock)
        {
            if (stepBlock == null) throw new ArgumentNullException(nameof(stepBlock));

            return new StepBlockDto
            {
                DogId = stepBlock.Id.DogId,
                MonitorId = stepBlock.MonitorId,
                DataTime = stepBlock.DataTime,
                CumulativeStepCount = stepBlock.CumulativeStepCount,
                SecondsSinceEpoch = stepBlock.SecondsSinceEpoch,
                CreatedAt = stepBlock.CreatedAt,
                ServerTimestamp = stepBlock.ServerTimestamp
            };
        }
    }
}
