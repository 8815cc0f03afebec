/*
 * Decides whether contact has lapsed by comparing the time from ITimeNow with the last send time
 * plus the cadence scaled by a multiplier.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Location.Utilities.LostContact
{
    public class LostContactCalculator : ILostContactCalculator
    {
        private readonly double _multiplier;
        private readonly ITimeNow _timeNow;

        public LostContactCalculator(ITimeNow timeNow, ILostContactMultiplierProvider lostContactMultiplierProvider)
        {
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow), $"[NullGuard] {nameof(timeNow)} is null.");
            if (lostContactMultiplierProvider == null) throw new ArgumentNullException(nameof(lostContactMultiplierProvider), $"[NullGuard] {nameof(lostContactMultiplierProvider)} is null.");
            
            _timeNow = timeNow;
            // The multiplier is read once here, so a provider whose value changes later does not
            // affect this instance.
            _multiplier = lostContactMultiplierProvider.GetMultiplier();
        }

        public bool HasLostContact(ContactTimings contactTimings)
        {
            if (contactTimings == null) throw new ArgumentNullException(nameof(contactTimings), $"[NullGuard] {nameof(contactTimings)} is null.");
            
            // Sent 12:00 and next expected 12:10 give a 600-second cadence. With multiplier 1.5,
            // contact counts as lost from 12:15 onward, including exactly 12:15.
            return _timeNow.UtcNow >= contactTimings.LastMessageSentAt.AddSeconds(contactTimings.Cadence.TotalSeconds * _multiplier);
        }
    }
}
