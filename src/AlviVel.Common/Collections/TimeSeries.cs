using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Time;

namespace AlviVel.Common.Collections
{
    /// <summary>
    /// A read-only time series of data.
    /// </summary>
    /// <typeparam name="T">The type of value that the instant holds.</typeparam>
    public class TimeSeries<T, TEntry> : IEnumerable<TEntry> where TEntry : IEntry<UtcTime, T>
    {
        /// <summary>
        /// Kept sorted by TEntry's default comparer, so both the time order and which entries count
        /// as duplicates come from how TEntry compares. The range methods below depend on this
        /// ascending order.
        /// </summary>
        protected readonly SortedSet<TEntry> SeriesData;

        /// <summary>
        /// Instantiates a new time series instance.
        /// </summary>
        public TimeSeries()
        {
            SeriesData = new SortedSet<TEntry>();
        }

        /// <summary>
        /// Instantiates a new time series instance.
        /// </summary>
        /// <param name="occurrences">The set of values and timestamps in this time series.</param>
        public TimeSeries(IEnumerable<TEntry> occurrences)
        {
            if (occurrences == null) throw new ArgumentNullException(nameof(occurrences), "[NullGuard] occurrences is null.");

            // The entries are copied into a fresh set, so later changes to the caller's sequence
            // do not reach this series. Entries that compare equal are kept once.
            SeriesData = new SortedSet<TEntry>(occurrences);
        }

        protected TimeSeries(TimeSeries<T, TEntry> series)
        {
            // This shares the same set object with the source series rather than copying it, so
            // changes to one set would show in both.
            SeriesData = series.SeriesData;
        }

        /// <summary>
        /// The time stamps in this time series.
        /// </summary>
        public IList<UtcTime> Keys()
        {
            // Builds a new list on every call, in ascending time order. Changing the returned list
            // does not touch the series.
            return SeriesData.Select(p => p.Key).ToList() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IList`1<AlviVel.Common.Time.UtcTime> AlviVel.Common.Collections.TimeSeries`2::Keys()' is null.");
        }

        /// <summary>
        /// The values in this time series.
        /// </summary>
        public IList<T> Values()
        {
            return SeriesData.Select(p => p.Value).ToList() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IList`1<T> AlviVel.Common.Collections.TimeSeries`2::Values()' is null.");
        }

        /// <summary>
        /// The number of time-instants captured.
        /// </summary>
        public int Count => SeriesData.Count;

        /// <summary>
        /// Transform the time series to a new time series following the non-inclusive start time.
        /// </summary>
        /// <param name="nonInclusiveStart">The non-inclusive start time from which the values will be included. </param>
        /// <returns>A new timeseries using the non-inclusive start to select values.</returns>
        public TimeSeries<T, TEntry> After(UtcTime nonInclusiveStart)
        {
            if (nonInclusiveStart == null) throw new ArgumentNullException(nameof(nonInclusiveStart), "[NullGuard] nonInclusiveStart is null.");

            // Because the set is ascending, skipping stops at the first key past the bound. For
            // keys 1, 2, 3, After(2) gives 3. An empty series gives an empty series.
            return new TimeSeries<T, TEntry>(SeriesData.SkipWhile(kvp => kvp.Key.IsLessThanOrEqualTo(nonInclusiveStart))) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.TimeSeries`2<T,TEntry> AlviVel.Common.Collections.TimeSeries`2::After(AlviVel.Common.Time.UtcTime)' is null.");
        }

        /// <summary>
        /// Transform the time series to a new time series following the inclusive start time.
        /// </summary>
        /// <param name="inclusiveStart">The inclusive start time from which the values will be included. </param>
        /// <returns>A new timeseries using the inclusive start to select values.</returns>
        public TimeSeries<T, TEntry> From(UtcTime inclusiveStart)
        {
            if (inclusiveStart == null) throw new ArgumentNullException(nameof(inclusiveStart), "[NullGuard] inclusiveStart is null.");

            // This differs from After only by strict comparison, so an entry exactly at the bound
            // is kept. For keys 1, 2, 3, From(2) gives 2, 3.
            return new TimeSeries<T, TEntry>(SeriesData.SkipWhile(kvp => kvp.Key.IsLessThan(inclusiveStart))) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.TimeSeries`2<T,TEntry> AlviVel.Common.Collections.TimeSeries`2::From(AlviVel.Common.Time.UtcTime)' is null.");
        }

        /// <summary>
        /// Transform the time series to a new time series with the non-inclusive end time.
        /// </summary>
        /// <param name="nonInclusiveEnd">The non-inclusive end time from which the values will be included. </param>
        /// <returns>A new timeseries using the non-inclusive end to select values.</returns>
        public TimeSeries<T, TEntry> Before(UtcTime nonInclusiveEnd)
        {
            if (nonInclusiveEnd == null) throw new ArgumentNullException(nameof(nonInclusiveEnd), "[NullGuard] nonInclusiveEnd is null.");

            // Taking stops at the first key at or past the bound, which relies on the ascending
            // order. For keys 1, 2, 3, Before(2) gives 1.
            return new TimeSeries<T, TEntry>(SeriesData.TakeWhile(kvp => kvp.Key.IsLessThan(nonInclusiveEnd))) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.TimeSeries`2<T,TEntry> AlviVel.Common.Collections.TimeSeries`2::Before(AlviVel.Common.Time.UtcTime)' is null.");
        }

        /// <summary>
        /// Transform the time series to a new time series with the inclusive end time.
        /// </summary>
        /// <param name="inclusiveEnd">The inclusive end time from which the values will be included. </param>
        /// <returns>A new timeseries using the inclusive end to select values.</returns>
        public TimeSeries<T, TEntry> Until(UtcTime inclusiveEnd)
        {
            if (inclusiveEnd == null) throw new ArgumentNullException(nameof(inclusiveEnd), "[NullGuard] inclusiveEnd is null.");

            // An entry exactly at the bound is kept. For keys 1, 2, 3, Until(2) gives 1, 2.
            return new TimeSeries<T, TEntry>(SeriesData.TakeWhile(kvp => kvp.Key.IsLessThanOrEqualTo(inclusiveEnd))) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.TimeSeries`2<T,TEntry> AlviVel.Common.Collections.TimeSeries`2::Until(AlviVel.Common.Time.UtcTime)' is null.");
        }

        /// <summary>
        /// Combine series using a concat operation, where the resulting series contains instants
        /// from this series and the supplied timeSeries.
        /// </summary>
        /// <param name="timeSeries">The other time series used to transform against.</param>
        /// <returns>A new time series that when selecting values respects instants from this series and the supplied timeSeries.</returns>
        public TimeSeries<T, TEntry> Merge(TimeSeries<T, TEntry> timeSeries)
        {
            if (timeSeries == null) throw new ArgumentNullException(nameof(timeSeries), "[NullGuard] timeSeries is null.");

            // The public constructor copies this set, so the union below changes only the new
            // series and leaves this one as it was.
            var updatedSeries = new TimeSeries<T, TEntry>(SeriesData);
            // UnionWith keeps the entry already in the set when an incoming entry compares equal,
            // so entries from this series win over those of the argument.
            updatedSeries.SeriesData.UnionWith(timeSeries.SeriesData);

            return updatedSeries ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.TimeSeries`2<T,TEntry> AlviVel.Common.Collections.TimeSeries`2::Merge(AlviVel.Common.Collections.TimeSeries`2<T,TEntry>)' is null.");
        }

        public TimeSeries<T, TEntry> AddRange(IEnumerable<TEntry> occurrences)
        {
            if (occurrences == null) throw new ArgumentNullException(nameof(occurrences), "[NullGuard] occurrences is null.");

            var updatedSeries = new TimeSeries<T, TEntry>(SeriesData);
            // As with Merge, incoming entries that compare equal to existing ones are dropped. A
            // null element inside the sequence is not checked here.
            updatedSeries.SeriesData.UnionWith(occurrences);

            return updatedSeries ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.TimeSeries`2<T,TEntry> AlviVel.Common.Collections.TimeSeries`2::AddRange(System.Collections.Generic.IEnumerable`1<TEntry>)' is null.");
        }

        /// <summary>
        /// This does the same as AddEntry, with an extra null check before the call.
        /// </summary>
        [Obsolete("Use AddEntry instead")]
        public TimeSeries<T, TEntry> Add(TEntry occurrence)
        {
            if (occurrence == null) throw new ArgumentNullException(nameof(occurrence), "[NullGuard] occurrence is null.");

            return AddEntry(occurrence) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.TimeSeries`2<T,TEntry> AlviVel.Common.Collections.TimeSeries`2::Add(TEntry)' is null.");
        }

        public TimeSeries<T, TEntry> AddEntry(TEntry occurrence)
        {
            if (occurrence == null) throw new ArgumentNullException(nameof(occurrence), "[NullGuard] occurrence is null.");
        
            // The collection initializer calls Add on the copied set, not on this series. If an
            // equal entry already exists, the new one is ignored and the result has the same
            // contents.
            var updatedSeries = new TimeSeries<T, TEntry>(SeriesData)
            {
                SeriesData = { occurrence }
            };

            return updatedSeries ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.TimeSeries`2<T,TEntry> AlviVel.Common.Collections.TimeSeries`2::AddEntry(TEntry)' is null.");
        }

        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)SeriesData.GetEnumerator() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.IEnumerator AlviVel.Common.Collections.TimeSeries`2::System.Collections.IEnumerable.GetEnumerator()' is null.");
        }

        /// <inheritdoc/>
        IEnumerator<TEntry> IEnumerable<TEntry>.GetEnumerator()
        {
            // Enumerates in ascending key order, straight over the live set.
            return (IEnumerator<TEntry>)SeriesData.GetEnumerator() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerator`1<TEntry> AlviVel.Common.Collections.TimeSeries`2::System.Collections.Generic.IEnumerable<TEntry>.GetEnumerator()' is null.");
        }
    }
}
