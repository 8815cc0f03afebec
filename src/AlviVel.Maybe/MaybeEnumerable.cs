/*
 * Picks the first, last or only element of a sequence, optionally filtered by a predicate, and
 * returns it as a Maybe. Every element found goes through ToMaybe, so a null element gives
 * Nothing, which looks the same as finding no element. First stops at the first hit. Last reads
 * the whole sequence. Single stops once a second element or match appears, and then throws.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Maybe
{
    /// <summary>
    /// First, last and single elements as Maybe. The <c>in</c> overload of SingleMaybe is the function
    /// form for callers that import this class with <c>using static</c>.
    /// </summary>
    public static class MaybeEnumerable
    {
        public static Maybe<T> FirstMaybe<T>(this IEnumerable<T> source)
        {
            // Returns inside the first pass of the loop, so at most one element of a lazy sequence
            // is produced.
            foreach (var item in source)
                return item.ToMaybe();
            return Maybe<T>.Nothing;
        }

        public static Maybe<T> FirstMaybe<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            // Stops at the first match; elements after it are never passed to the predicate.
            foreach (var item in source)
                if (predicate(item))
                    return item.ToMaybe();
            return Maybe<T>.Nothing;
        }

        public static Maybe<T> LastMaybe<T>(this IEnumerable<T> source)
        {
            var found = false;
            // The found flag is needed because a default value cannot tell "empty" from a stored
            // default. For example, an int sequence [0] must give Something(0), not Nothing.
            var last = default(T);
            foreach (var item in source)
            {
                found = true;
                last = item;
            }
            return found ? last.ToMaybe() : Maybe<T>.Nothing;
        }

        public static Maybe<T> LastMaybe<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var found = false;
            // Each match overwrites the last one, so the result is the final match after a full
            // scan.
            var last = default(T);
            foreach (var item in source)
            {
                if (!predicate(item))
                    continue;
                found = true;
                last = item;
            }
            return found ? last.ToMaybe() : Maybe<T>.Nothing;
        }

        /// <summary>Nothing when the sequence is empty; throws when it holds more than one element.</summary>
        public static Maybe<T> SingleMaybe<T>(this IEnumerable<T> source)
        {
            // Using the enumerator directly means at most two elements are read. [] gives Nothing,
            // [7] gives Something(7), and [7, 8] throws after reading 8.
            using (var enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                    return Maybe<T>.Nothing;
                var single = enumerator.Current;
                if (enumerator.MoveNext())
                    throw new InvalidOperationException("Sequence contains more than one element.");
                return single.ToMaybe();
            }
        }

        /// <summary>Nothing when no element matches; throws when more than one matches.</summary>
        public static Maybe<T> SingleMaybe<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var found = false;
            var single = default(T);
            foreach (var item in source)
            {
                if (!predicate(item))
                    continue;
                // The throw comes at the second match. With the predicate x > 1 over [1, 2, 3], it
                // throws on reading 3.
                if (found)
                    throw new InvalidOperationException("Sequence contains more than one matching element.");
                found = true;
                single = item;
            }
            return found ? single.ToMaybe() : Maybe<T>.Nothing;
        }
    
        /// <summary>
        /// Forwards to the extension, so both forms behave the same.
        /// </summary>
        public static Maybe<T> SingleMaybe<T>(in IEnumerable<T> source, Func<T, bool> predicate) =>
            source.SingleMaybe(predicate);
    }
}
