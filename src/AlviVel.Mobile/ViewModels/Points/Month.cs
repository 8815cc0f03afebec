using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.ViewModels.Points
{
    /// <summary>
    /// One calendar month as a range of local times, starting on its first day.
    /// </summary>
    public class Month : IRange<LocalTime>
    {
        public Month(Date date)
        {
            // Only the first day of a month is accepted, so ranges always align to calendar months.
            if (date != date.StartOfMonth())
                throw new ArgumentException("Date supplied is not the start of the month.", nameof(date));
            StartOf = date;
        }

        public Date StartOf { get; }

        public bool Contains(LocalTime localTime) => localTime.Date >= StartOf && localTime.Date < StartOf.AddMonths(1);
    }
}
