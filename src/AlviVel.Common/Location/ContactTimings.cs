/*
 * Holds three contact times and derives the expected reporting interval from two of them.
 * LostContactCalculator reads Cadence and LastMessageSentAt, and LostContactNotificationCalculator
 * reads NextMessageExpectedAt, to decide whether contact has lapsed.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Time;

namespace AlviVel.Common.Location
{
    public class ContactTimings
    {
        /// <summary>
        /// These are readonly and filled only by the constructor, which rejects nulls, so the
        /// guarded getters below return them unchanged.
        /// </summary>
        private readonly UtcTime _nextMessageExpectedAt, _lastMessageReceivedAt, _lastMessageSentAt;
        public UtcTime NextMessageExpectedAt => _nextMessageExpectedAt ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Location.ContactTimings::NextMessageExpectedAt()' is null.");
        public UtcTime LastMessageReceivedAt => _lastMessageReceivedAt ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Location.ContactTimings::LastMessageReceivedAt()' is null.");
        public UtcTime LastMessageSentAt => _lastMessageSentAt ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Location.ContactTimings::LastMessageSentAt()' is null.");
        
        /// <summary>
        /// Recomputed on every read as the expected time minus the send time: sent 12:00 and
        /// expected 12:10 give 10 minutes. JsonIgnore keeps this derived value out of the JSON, and
        /// the throw applies to the subtraction result because - binds tighter than ??.
        /// </summary>
        [JsonIgnore]
        public TimePeriod Cadence => NextMessageExpectedAt - LastMessageSentAt ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.TimePeriod AlviVel.Common.Location.ContactTimings::Cadence()' is null.");

        /// <summary>
        /// Newtonsoft.Json matches these parameters to JSON properties by name, so renaming one
        /// breaks reading stored timings. Parameter order is free, and nothing checks that the
        /// expected time follows the send time.
        /// </summary>
        [JsonConstructor]
        public ContactTimings(UtcTime lastMessageSentAt, UtcTime lastMessageReceivedAt, UtcTime nextMessageExpectedAt)
        {
            if (lastMessageSentAt == null) throw new ArgumentNullException(nameof(lastMessageSentAt), $"[NullGuard] {nameof(lastMessageSentAt)} is null.");
            if (lastMessageReceivedAt == null) throw new ArgumentNullException(nameof(lastMessageReceivedAt), $"[NullGuard] {nameof(lastMessageReceivedAt)} is null.");
            if (nextMessageExpectedAt == null) throw new ArgumentNullException(nameof(nextMessageExpectedAt), $"[NullGuard] {nameof(nextMessageExpectedAt)} is null.");
            
            _lastMessageSentAt = lastMessageSentAt;
            _lastMessageReceivedAt = lastMessageReceivedAt;
            _nextMessageExpectedAt = nextMessageExpectedAt;
        }
    }
}
