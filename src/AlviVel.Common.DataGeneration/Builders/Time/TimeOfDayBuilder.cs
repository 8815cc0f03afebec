/*
 * Builds a TimeOfDay from an hour, minute and second stored by chained setters. Build passes the
 * three ints to the constructor in that order with any unset part as 0, so a builder given only
 * WithHour(9) produces 9, 0, 0.
 */
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Time
{
    public class TimeOfDayBuilder
    {
        private int _hour;
        private int _minute;
        private int _second;
        
        public TimeOfDayBuilder WithHour(int hour)
        {
            _hour = hour;
            return this;
        }
        
        public TimeOfDayBuilder WithMinute(int minute)
        {
            _minute = minute;
            return this;
        }
        
        public TimeOfDayBuilder WithSecond(int second)
        {
            _second = second;
            return this;
        }
        
        /// <summary>
        /// Values are not bounded here, so range handling is left to the TimeOfDay constructor.
        /// </summary>
        public TimeOfDay Build()
        {
            return new TimeOfDay(_hour, _minute, _second);
        }
    }
}
