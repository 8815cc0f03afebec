using System;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Domain
{
    /// <summary>
    /// One cumulative step-count reading taken by a monitor for a dog.
    /// </summary>
    public class StepBlock
    {
        /// <summary>
        /// For a reading just taken from the monitor: it has not been stored anywhere yet, so both
        /// the creation and the server times are Undefined.
        /// </summary>
        public StepBlock(Guid dogId, Guid monitorId, UtcTime dataTime, int cumulativeStepCount, int secondsSinceEpoch)
            : this(dogId, monitorId, dataTime, cumulativeStepCount, secondsSinceEpoch, UtcTime.Undefined, UtcTime.Undefined)
        {
        }

        public StepBlock(Guid dogId, Guid monitorId, UtcTime dataTime, int cumulativeStepCount, int secondsSinceEpoch,
            UtcTime createdAt, UtcTime serverTimestamp)
        {
            Id = new StepBlockId(dogId, dataTime);
            MonitorId = monitorId;
            CumulativeStepCount = cumulativeStepCount;
            SecondsSinceEpoch = secondsSinceEpoch;
            CreatedAt = createdAt;
            ServerTimestamp = serverTimestamp;
        }

        public StepBlock(StepBlockDto dto)
            : this(
                dto.DogId,
                dto.MonitorId,
                dto.DataTime,
                dto.CumulativeStepCount,
                dto.SecondsSinceEpoch,
                dto.CreatedAt,
                dto.ServerTimestamp)
        {
        }

        public StepBlockId Id { get; }

        public UtcTime DataTime => Id.DataTime;

        public Guid MonitorId { get; }

        public int CumulativeStepCount { get; }

        public int SecondsSinceEpoch { get; }

        public UtcTime CreatedAt { get; }

        public UtcTime ServerTimestamp { get; }
    }
}
