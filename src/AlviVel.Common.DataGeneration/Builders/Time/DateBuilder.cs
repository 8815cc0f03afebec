/*
 * Builds a Date from a year, month and day held in three int fields, each set by a chained method.
 * Build passes them straight to the Date constructor, so a skipped part reaches it as 0.
 */
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Time
{
    public class DateBuilder
    {
        private int _year;
        private int _month;
        private int _day;
         
        public DateBuilder WithYear(int year)
        {
            _year = year;
            return this;
        }
        
        public DateBuilder WithMonth(int month)
        {
            _month = month;
            return this;
        }
        
        public DateBuilder WithDay(int day)
        {
            _day = day;
            return this;
        }
        
        /// <summary>
        /// No range check happens here; for example, month 13 or day 0 is passed on to Date
        /// unchanged.
        /// </summary>
        public Date Build()
        {
            return new Date(_year, _month, _day);
        }
    }
}
