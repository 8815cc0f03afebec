/*
 * Immutable pair of dates, From and To, describing a range for filtering data.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.Services.Filters
{
    public class DataFilter
    {
        public DataFilter(Date from, Date to)
        {
            From = from;
            To = to;
        }

        public Date From { get; }
        
        public Date To { get; }
    }
}
