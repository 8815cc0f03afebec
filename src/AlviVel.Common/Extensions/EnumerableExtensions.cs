/*
 * Holds LINQ-style helpers. `Concat` appends one element lazily, `Batch` splits a sequence lazily
 * into fixed-size chunks, `Divide` splits it eagerly into two lists by a predicate, and `MaxBy`
 * picks the element with the highest integer key. Each helper enumerates its source once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Shared;

namespace AlviVel.Common.Extensions
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> Concat<T>([NoNullArgument] this IEnumerable<T> enumerable, [NoNullArgument] T extraElement)
        {
            foreach (var element in enumerable) yield return element;
            yield return extraElement;
        }

        /// <summary>
        /// `size` must be at least 1. An empty source yields no chunks. For example, five elements
        /// with size 2 yield [a,b], [c,d], [e].
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Batch<T>([NoNullArgument] this IEnumerable<T> enumerable, int size)
        {
            var chunk = default(T[]);
            var counter = 0;

            foreach (var element in enumerable)
            {
                // A new array is made for each chunk, so chunks already handed out are not
                // overwritten by later elements.
                if (chunk is null) chunk = new T[size];
                chunk[counter++] = element;
                if (counter != size) continue;
                // Wrapping the array in `Select` means callers get a sequence rather than the
                // array itself.
                yield return chunk.Select(x => x);
                chunk = null;
                counter = 0;
            }

            // The last, partial chunk is trimmed to the elements actually filled, which leaves out
            // the default-valued slots.
            if (!(chunk is null) && counter > 0) yield return chunk.Take(counter);
        }

        /// <summary>
        /// Elements that match go to `first` and the rest go to `second`, and both keep their
        /// source order.
        /// </summary>
        public static (List<T> first, List<T> second) Divide<T>([NoNullArgument] this IEnumerable<T> enumerable, [NoNullArgument] Func<T, bool> predicate)
        {
            var first = new List<T>();
            var second = new List<T>();
            foreach (var element in enumerable)
            {
                (predicate(element) ? first : second).Add(element);
            }
            return (first, second);
        }

        [return: NoNullReturnValue]
        public static T MaxBy<T>([NoNullArgument] this IEnumerable<T> enumberable, [NoNullArgument] Func<T, int> comparer)
        {
            using (var enumerator = enumberable.GetEnumerator())
            {
                // An empty source has no maximum, so it throws instead of returning a default.
                if (!enumerator.MoveNext()) throw new ArgumentException("Expected non-empty enumerable");

                var maxSoFar = enumerator.Current;
                var highestValue = comparer(maxSoFar);
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    var currentValue = comparer(current);
                    // The strict comparison keeps the earliest element when keys tie. For keys 3,
                    // 7, 7 the first 7 wins.
                    if (highestValue < currentValue)
                    {
                        highestValue = currentValue;
                        maxSoFar = current;
                    }
                }
                return maxSoFar;
            }
        }
    }
}
