/*
 * Holds one immutable block of dog activity at a defined UTC time: minutes resting, walking,
 * playing and running plus a byte effort score. Pottering and AdjustedResting split the resting
 * minutes according to effort.
 */
using System;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias(nameof(ActivityBlock))]
    public class ActivityBlock
    {
        private readonly UtcTime dataTime;

        public ActivityBlock(UtcTime dataTime, byte restingInMinutes, byte walkingInMinutes, byte playingInMinutes, byte runningInMinutes, byte effort)
        {
            if (dataTime == null) { throw new ArgumentNullException(nameof(dataTime)); }

            // A defined time is required as well as a non-null one.
            if (dataTime.IsUndefined) { throw new ArgumentException(nameof(dataTime)); }

            this.dataTime = dataTime;
            RestingInMinutes = restingInMinutes;
            WalkingInMinutes = walkingInMinutes;
            PlayingInMinutes = playingInMinutes;
            RunningInMinutes = runningInMinutes;
            Effort = effort;
        }

        public UtcTime DataTime => dataTime;
        public byte Effort { get; }
        public byte RestingInMinutes { get; }
        public byte WalkingInMinutes { get; }
        public byte PlayingInMinutes { get; }
        public byte RunningInMinutes { get; }

        /// <summary>
        /// Effort below 10 gives 0; 10 to 19 gives resting minus 5 when resting exceeds 5, else 0;
        /// 20 or more gives all resting minutes. Example: effort 15, resting 12 gives 7.
        /// </summary>
        public byte Pottering => (byte) (Effort < 10 ? 0 : Effort < 20 ? RestingInMinutes > 5 ? RestingInMinutes - 5 : 0 : RestingInMinutes);

        /// <summary>
        /// Pottering never exceeds RestingInMinutes, so this never goes below zero. Example: effort
        /// 15, resting 12 gives 12 - 7 = 5.
        /// </summary>
        public byte AdjustedResting => (byte)(RestingInMinutes - Pottering);
    }
}
