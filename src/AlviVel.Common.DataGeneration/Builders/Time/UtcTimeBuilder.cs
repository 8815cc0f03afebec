/*
 * Builds a UtcTime from a Date and a TimeOfDay. Unlike the other builders, its fields start at
 * Date.Undefined and TimeOfDay.StartOfDay, so setting only the date gives that date at StartOfDay.
 */
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Time
{
    public class UtcTimeBuilder
    {
        private Date _date = Date.Undefined;
        private TimeOfDay _timeOfDay = TimeOfDay.StartOfDay;
        
        public UtcTimeBuilder WithDate(Date date)
        {
            _date = date;
            return this;
        }
        
        public UtcTimeBuilder WithTimeOfDay(TimeOfDay timeOfDay)
        {
            _timeOfDay = timeOfDay;
            return this;
        }

        public UtcTime Build()
        {
            return new UtcTime(_date, _timeOfDay);
        }
    }
}
