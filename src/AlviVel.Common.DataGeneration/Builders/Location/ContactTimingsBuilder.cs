/*
 * Gathers the last sent, last received and next expected message times and hands them to the
 * ContactTimings constructor in that order when Build runs. A time that is never set keeps
 * UtcTime's default value.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Location;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Location
{
    public class ContactTimingsBuilder : IBuilder<ContactTimings>
    {
        private UtcTime _lastMessageSentAt;
        private UtcTime _lastMessageReceivedAt;
        private UtcTime _nextMessageExpectedAt;

        public ContactTimingsBuilder WithLastMessageSentAt(UtcTime lastMessageSentAt)
        {
            _lastMessageSentAt = lastMessageSentAt;
            return this;
        }

        public ContactTimingsBuilder WithLastMessageReceivedAt(UtcTime lastMessageReceivedAt)
        {
            _lastMessageReceivedAt = lastMessageReceivedAt;
            return this;
        }

        public ContactTimingsBuilder WithNextMessageExpectedAt(UtcTime nextMessageExpectedAt)
        {
            _nextMessageExpectedAt = nextMessageExpectedAt;
            return this;
        }

        public ContactTimings Build()
        {
            // The three times share one type and are passed by position, so this order must match
            // the constructor's parameters.
            return new ContactTimings(_lastMessageSentAt, _lastMessageReceivedAt, _nextMessageExpectedAt);
        }
    }
}
