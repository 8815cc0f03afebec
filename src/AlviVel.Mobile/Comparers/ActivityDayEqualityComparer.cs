/*
 * Treats two ActivityDay values as equal when their Date matches. Hashing uses only Date, so equal
 * days share a hash.
 */
using System.Collections.Generic;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Comparers
{
    public class ActivityDayEqualityComparer : IEqualityComparer<ActivityDay>
    {
        public bool Equals(ActivityDay x, ActivityDay y)
        {
            return x.Date == y.Date;
        }

        public int GetHashCode(ActivityDay obj)
        {
            return obj.Date.GetHashCode();
        }
    }
}
