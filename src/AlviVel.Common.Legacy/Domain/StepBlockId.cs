using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Domain
{
    /// <summary>
    /// A step block is identified by its dog and its data time; two ids with the same pair are
    /// equal.
    /// </summary>
    public sealed class StepBlockId : IEquatable<StepBlockId>
    {
        public StepBlockId(Guid dogId, UtcTime dataTime)
        {
            DogId = dogId;
            DataTime = dataTime;
        }

        public Guid DogId { get; }

        public UtcTime DataTime { get; }

        public bool Equals(StepBlockId other)
        {
            if (ReferenceEquals(null, other)) return false;
            return DogId == other.DogId && DataTime == other.DataTime;
        }

        public override bool Equals(object obj) => Equals(obj as StepBlockId);

        public override int GetHashCode() => HashCode.Combine(DogId, DataTime);
    }
}
