/*
 * A series of entries keyed by a comparable key, with lists of its keys and values and a count.
 * After and Before exclude the bound key, while From and Until include it.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Interfaces.Support;

namespace AlviVel.Common.Collections
{
    public interface ISeries<K, T> : IEnumerable<IEntry<K, T>>
        where K : IComparable, IComparable<K>
    {
        IList<K> Keys();

        IList<T> Values();

        int Count { get; }

        ISeries<K, T> After(K nonInclusiveStart);

        ISeries<K, T> From(K inclusiveStart);

        ISeries<K, T> Before(K nonInclusiveEnd);

        ISeries<K, T> Until(K inclusiveEnd);

        /// <summary>
        /// Merge, AddRange and AddEntry each return an ISeries, so callers use the returned series.
        /// </summary>
        ISeries<K, T> Merge(ISeries<K, T> otherSeries);

        ISeries<K, T> AddRange(IEnumerable<IEntry<K, T>> seriesEntries);

        ISeries<K, T> AddEntry(IEntry<K, T> seriesEntry);

        /// <summary>
        /// Obsolete alias that takes the same argument as AddEntry.
        /// </summary>
        [Obsolete("Use AddEntry instead")]
        ISeries<K, T> Add(IEntry<K, T> seriesEntry);
    }
}
