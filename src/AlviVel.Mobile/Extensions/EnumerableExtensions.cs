/*
 * Picks one element pseudo-randomly and returns default for a null or empty sequence. The seed is
 * the millisecond part of the given time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Extensions
{
    public static class EnumerableExtensions
    {
        public static T GetRandomOrDefault<T>(this IEnumerable<T> enumerable, UtcTime utcTime)
        {
            if (enumerable == null)
            {
                return default;
            }

            var list = enumerable as IList<T> ?? enumerable.ToList();
            if (list.Any())
            {
                // Random is seeded only from the millisecond value (0 to 999). The same list with
                // the same millisecond always picks the same index.
                return list.ElementAt(new Random(utcTime.Millisecond).Next(list.Count));
            }

            return default;
        }
    }
}
