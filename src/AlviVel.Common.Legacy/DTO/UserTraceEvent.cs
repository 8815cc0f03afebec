using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    /// <summary>
    /// A diagnostic event recorded against a user and, optionally, one of their dogs.
    /// </summary>
    public class UserTraceEvent
    {
        public enum TraceEventType
        {
            Android
        }

        public Guid Id { get; set; }

        public TraceEventType Type { get; set; }

        public UtcTime Timestamp { get; set; }

        /// <summary>
        /// Must be set: its Id is the user the event is posted under.
        /// </summary>
        public User User { get; set; }

        public Dog Dog { get; set; }

        /// <summary>
        /// Free text; the app writes a compact JSON object.
        /// </summary>
        public string Notes { get; set; }
    }
}
