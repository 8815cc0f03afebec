/*
 * Assembles an ActivityBlock from a time and five byte values: resting, walking, playing and
 * running minutes plus effort. Each setter stores one field and returns the same builder so calls
 * can be chained in any order, and Build passes all six fields to the ActivityBlock constructor. A
 * setter that is never called leaves its field at the type's default, so an unset minute count or
 * effort reaches the constructor as 0.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class ActivityBlockBuilder : IBuilder<ActivityBlock>
    {
        private UtcTime _dataTime;
        /// <summary>
        /// The minute counts are bytes, so each one holds 0 to 255 and callers working with int
        /// values must cast.
        /// </summary>
        private byte _restingInMinutes;
        private byte _walkingInMinutes;
        private byte _playingInMinutes;
        private byte _runningInMinutes;
        private byte _effort;
        
        public ActivityBlockBuilder WithDataTime(UtcTime dataTime)
        {
            _dataTime = dataTime;
            return this;
        }
        
        public ActivityBlockBuilder WithRestingInMinutes(byte restingInMinutes)
        {
            _restingInMinutes = restingInMinutes;
            return this;
        }
        
        public ActivityBlockBuilder WithWalkingInMinutes(byte walkingInMinutes)
        {
            _walkingInMinutes = walkingInMinutes;
            return this;
        }
        
        public ActivityBlockBuilder WithPlayingInMinutes(byte playingInMinutes)
        {
            _playingInMinutes = playingInMinutes;
            return this;
        }
        
        public ActivityBlockBuilder WithRunningInMinutes(byte runningInMinutes)
        {
            _runningInMinutes = runningInMinutes;
            return this;
        }
        
        public ActivityBlockBuilder WithEffort(byte effort)
         {
            _effort = effort;
            return this;
        }

        /// <summary>
        /// The arguments go in the order time, resting, walking, playing, running, effort, which
        /// must match the constructor's parameters. The counts share the byte type, so a swapped
        /// pair would still compile. Each call creates a new ActivityBlock from the current fields,
        /// so one builder can be reused after changing a single setter.
        /// </summary>
        public ActivityBlock Build()
        {
            return new ActivityBlock(
                _dataTime, 
                _restingInMinutes, 
                _walkingInMinutes, 
                _playingInMinutes, 
                _runningInMinutes, 
                _effort);
        }
    }
}
