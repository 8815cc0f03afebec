/*
 * Treats two month-and-days records as equal when their Month.Date values match, and hashes that
 * same value so equal records share a hash.
 */
using System.Collections.Generic;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Comparers
{
    public class ActivityDataEqualityComparer : IEqualityComparer<ActivityMonthAndDays>
    {
        public bool Equals(ActivityMonthAndDays x, ActivityMonthAndDays y)
        {
            return x.Month.Date == y.Month.Date;
        }

        public int GetHashCode(ActivityMonthAndDays obj)
        {
            return obj.Month.Date.GetHashCode();
        }
    }
}
