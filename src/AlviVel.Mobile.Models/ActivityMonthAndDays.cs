using System.Collections.Generic;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A month and its days. Days is kept as given, so a lazy sequence is evaluated again each time
    /// it is enumerated.
    /// </summary>
    public class ActivityMonthAndDays
    {
        public ActivityMonthAndDays(ActivityMonth month, IEnumerable<ActivityDay> days)
        {
            Month = month;
            Days = days;
        }

        public ActivityMonth Month { get; }

        public IEnumerable<ActivityDay> Days { get; }
    }
}
