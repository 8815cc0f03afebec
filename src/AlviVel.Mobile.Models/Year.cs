using System;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A Year in a Timerange
    /// </summary>
    public class Year : IRange<LocalTime>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Year"/> class.
        /// </summary>
        public Year(Date date) 
        {
            // Only the first day of a year is accepted, so ranges always align to calendar years.
            if (date != date.StartOfYear())
                throw new ArgumentException("Date supplied is not the start of the year.", nameof(date));
            StartOf = date;
        }

        public Date StartOf { get; }

        /// <inherit/>
        public bool Contains(LocalTime localTime) => localTime.Date >= StartOf && localTime.Date < StartOf.AddYears(1);
    }
}
