using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Utilities.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// One element chosen with the time's millisecond as seed, so the same millisecond picks
        /// the same element. Null or empty gives default.
        /// </summary>
        public static T GetRandomOrDefault<T>(this IEnumerable<T> enumerable, UtcTime utcTime)
        {
            if (enumerable == null)
            {
                return default;
            }

            var list = enumerable as IList<T> ?? enumerable.ToList();
            if (list.Count == 0)
            {
                return default;
            }

            return list[new System.Random(utcTime.Millisecond).Next(list.Count)];
        }
    }
}
