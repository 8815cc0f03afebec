using System;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Shared;
using AlviVel.Common.Time;

namespace AlviVel.Common.Timestamp
{
    /// <summary>
    /// When a change was made and which part of the system made it.
    /// </summary>
    public class TraceableTimestamp : ITraceableTimestamp
    {
        public TraceableTimestamp(ApplicationComponent by, UtcTime at)
        {
            By = by;
            At = at ?? throw new ArgumentNullException(nameof(at));
        }

        public ApplicationComponent By { get; }

        public UtcTime At { get; }

        /// <summary>
        /// Equal to any timestamp with the same component and time, whatever its concrete type.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ITraceableTimestamp other && other.By == By && Equals(other.At, At);
        }

        public override int GetHashCode()
        {
            return (int)By * 397 ^ At.GetHashCode();
        }

        public override string ToString() => $"{By} at {At}";
    }
}
