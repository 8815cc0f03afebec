/*
 * Holds one immutable block of activity readings: a required UTC timestamp plus six byte values,
 * each limited by its type to 0–255.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Location
{
    public class ActivityBlockData
    {
        /// <summary>
        /// Set once by the constructor after a null check, so for instances built through it the
        /// DataTime getter's throw does not fire.
        /// </summary>
        private readonly UtcTime _dataTime;
        public UtcTime DataTime => _dataTime ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Location.ActivityBlockData::DataTime()' is null.");

        public byte Resting { get; }
        public byte Pottering { get; }
        public byte Walking { get; }
        public byte Running { get; }
        public byte Playing { get; }
        public byte Effort { get; }

        /// <summary>
        /// The six values are stored exactly as passed, and nothing checks that they add up to any
        /// total or fall in a narrower range.
        /// </summary>
        public ActivityBlockData(UtcTime dataTime, byte resting, byte pottering, byte walking, byte running, byte playing, byte effort)
        {
            if (dataTime == null) throw new ArgumentNullException(nameof(dataTime), $"[NullGuard] {nameof(dataTime)} is null.");

            _dataTime = dataTime;
            Resting = resting;
            Pottering = pottering;
            Walking = walking;
            Running = running;
            Playing = playing;
            Effort = effort;
        }
    }
}
