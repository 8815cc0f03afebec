/*
 * Signals that a lost-contact notification is due once the current time is at least 30 minutes
 * past the time the next message was expected.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Location.Utilities.LostContact.Notifications
{
    public class LostContactNotificationCalculator : ILostContactNotificationCalculator
    {
        private readonly ITimeNow _timeNow;

        public LostContactNotificationCalculator(ITimeNow timeNow)
        {
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow), $"[NullGuard] {nameof(timeNow)} is null.");
            
            _timeNow = timeNow;
        }

        public bool ShouldNotify(ContactTimings contactTimings)
        {
            if (contactTimings == null) throw new ArgumentNullException(nameof(contactTimings), $"[NullGuard] {nameof(contactTimings)} is null.");
            
            // With 12:00 expected, this is false at 12:29 and true at 12:30. A current time before
            // the expected time gives a negative span and false.
            return (_timeNow.UtcNow - contactTimings.NextMessageExpectedAt).TotalMinutes >= 30;
        }
    }
}
