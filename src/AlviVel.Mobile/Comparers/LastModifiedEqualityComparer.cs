/*
 * Counts x equal to y when both share Month.Date and x's LastModified is not older than y's, so
 * swapping the arguments can change the answer. Hashing uses Month.Date alone.
 */
using System.Collections.Generic;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Comparers
{
    public class LastModifiedEqualityComparer : IEqualityComparer<ActivityMonthAndDays>
    {
        public bool Equals(ActivityMonthAndDays x, ActivityMonthAndDays y)
        {
            return x.Month.Date ==  y.Month.Date && x.Month.LastModified >= y.Month.LastModified;
        }

        public int GetHashCode(ActivityMonthAndDays obj)
        {
            return obj.Month.Date.GetHashCode();
        }
    }
}
