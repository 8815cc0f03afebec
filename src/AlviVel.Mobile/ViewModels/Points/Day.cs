using AlviVel.Common.Time;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.ViewModels.Points
{
    /// <summary>
    /// One calendar day as a range of local times.
    /// </summary>
    public class Day : IRange<LocalTime>
    {
        public Day(Date date)
        {
            Date = date;
        }

        public Date Date { get; }

        public bool Contains(LocalTime localTime) => localTime.Date == Date;
    }
}
