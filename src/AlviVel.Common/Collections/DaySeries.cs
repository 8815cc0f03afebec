/*
 * Keeps day-keyed entries in a sorted set and answers range queries and additions by building new
 * series rather than changing the current one. The range methods (After, From, Before, Until) walk
 * the set in order and start or stop at the first key past the bound, so they rely on the set
 * being ordered by Key ascending. Merge, AddRange and AddEntry copy the current entries into a
 * fresh set before adding to it, which leaves this instance as it was. Both ordering and duplicate
 * detection come from the default comparer of the entry type, so entries it ranks equal are kept
 * only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Time;

namespace AlviVel.Common.Collections
{
    public class DaySeries<T> : ISeries<Date, T>
    {
        /// <summary>
        /// Dates sorted into ascending order
        /// </summary>
        private SortedSet<IEntry<Date, T>> _seriesData;

        public DaySeries()
        {
            _seriesData = new SortedSet<IEntry<Date, T>>();
        }

        /// <summary>
        /// The entries are copied into a new set, so later changes to the source sequence do not
        /// reach this series. Entries that compare equal collapse to one.
        /// </summary>
        public DaySeries(IEnumerable<IEntry<Date, T>> dayEntries)
        {
            if (dayEntries == null)
            {
                throw new ArgumentNullException(nameof(dayEntries), "[NullGuard] dayEntries is null.");
            }

            _seriesData = new SortedSet<IEntry<Date, T>>(dayEntries);
        }

        /// <summary>
        /// Shares the other series' set instance instead of copying it, so an entry added to that
        /// set is visible through both series.
        /// </summary>
        protected DaySeries(DaySeries<T> series)
        {
            _seriesData = series._seriesData;
        }

        /// <summary>
        /// Keys come back in the set's order, in a new list on each call, so a caller can change
        /// the list without affecting the series.
        /// </summary>
        public IList<Date> Keys()
        {
            var keys = _seriesData.Select(p => p.Key).ToList();
            if (keys == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IList`1<AlviVel.Common.Time.Date> AlviVel.Common.Collections.DaySeries`1::Keys()' is null.");
            }
            return keys;
        }

        public IList<T> Values()
        {
            var values = _seriesData.Select(p => p.Value).ToList();
            if (values == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IList`1<T> AlviVel.Common.Collections.DaySeries`1::Values()' is null.");
            }
            return values;
        }

        public int Count => _seriesData.Count;

        /// <summary>
        /// Example: with keys 1, 2 and 3 Jan and nonInclusiveStart 2 Jan, 1 and 2 Jan are skipped
        /// and the result holds only 3 Jan. A start on or after the last key yields an empty
        /// series.
        /// </summary>
        public ISeries<Date, T> After(Date nonInclusiveStart)
        {
            if (nonInclusiveStart == null)
            {
                throw new ArgumentNullException(nameof(nonInclusiveStart), "[NullGuard] nonInclusiveStart is null.");
            }

            // SkipWhile tests keys only until the first one greater than the start and then passes
            // the rest through unchecked, so the result is correct only if the keys are in
            // ascending order.
            var days = _seriesData.SkipWhile(kvp => kvp.Key.IsLessThanOrEqualTo(nonInclusiveStart));

            var daySeries = new DaySeries<T>(days);
            if (daySeries == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T> AlviVel.Common.Collections.DaySeries`1::After(AlviVel.Common.Time.Date)' is null.");
            }
            return daySeries;
        }

        public ISeries<Date, T> From(Date inclusiveStart)
        {
            if (inclusiveStart == null)
            {
                throw new ArgumentNullException(nameof(inclusiveStart), "[NullGuard] inclusiveStart is null.");
            }

            // Same walk as After with a strict comparison, so the start day itself is kept. From(2
            // Jan) over 1, 2 and 3 Jan returns 2 and 3 Jan.
            var days = _seriesData.SkipWhile(kvp => kvp.Key.IsLessThan(inclusiveStart));

            var daySeries = new DaySeries<T>(days);
            if (daySeries == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T> AlviVel.Common.Collections.DaySeries`1::From(AlviVel.Common.Time.Date)' is null.");
            }
            return daySeries;
        }

        public ISeries<Date, T> Before(Date nonInclusiveEnd)
        {
            if (nonInclusiveEnd == null)
            {
                throw new ArgumentNullException(nameof(nonInclusiveEnd), "[NullGuard] nonInclusiveEnd is null.");
            }

            // TakeWhile stops at the first key not before the end. Before(2 Jan) over 1, 2 and 3
            // Jan returns only 1 Jan, while Until(2 Jan) below returns 1 and 2 Jan.
            var days = _seriesData.TakeWhile(kvp => kvp.Key.IsLessThan(nonInclusiveEnd));

            var daySeries = new DaySeries<T>(days);
            if (daySeries == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T> AlviVel.Common.Collections.DaySeries`1::Before(AlviVel.Common.Time.Date)' is null.");
            }
            return daySeries;
        }

        public ISeries<Date, T> Until(Date inclusiveEnd)
        {
            if (inclusiveEnd == null)
            {
                throw new ArgumentNullException(nameof(inclusiveEnd), "[NullGuard] inclusiveEnd is null.");
            }

            var days = _seriesData.TakeWhile(kvp => kvp.Key.IsLessThanOrEqualTo(inclusiveEnd));

            var daySeries = new DaySeries<T>(days);
            if (daySeries == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T> AlviVel.Common.Collections.DaySeries`1::Until(AlviVel.Common.Time.Date)' is null.");
            }
            return daySeries;
        }

        /// <summary>
        /// Only another DaySeries&lt;T&gt; can be merged, because its set is read directly. Any
        /// other ISeries implementation throws ArgumentException.
        /// </summary>
        public ISeries<Date, T> Merge(ISeries<Date, T> timeSeries)
        {

            if (timeSeries == null)
            {
                throw new ArgumentNullException(nameof(timeSeries), "[NullGuard] timeSeries is null.");
            }

            DaySeries<T> extraSeries = timeSeries as DaySeries<T>;

            if (extraSeries == null)
            {
                throw new ArgumentException("Series is not a day series.", nameof(timeSeries));
            }

            // Copying first keeps this series untouched. UnionWith then adds only those entries of
            // the other series that are not equal to one already here, so on a clash this series'
            // entry is the one kept.
            var merged = new DaySeries<T>(_seriesData);

            merged._seriesData.UnionWith(extraSeries._seriesData);
            if (merged == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T> AlviVel.Common.Collections.DaySeries`1::Merge(AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T>)' is null.");
            }
            return merged;
        }

        public ISeries<Date, T> AddRange(IEnumerable<IEntry<Date, T>> dayEntries)
        {
            if (dayEntries == null)
            {
                throw new ArgumentNullException(nameof(dayEntries), "[NullGuard] dayEntries is null.");
            }

            // Works as Merge does but accepts any sequence of entries. Entries equal to one
            // already in the series are dropped.
            DaySeries<T> newSeries = new DaySeries<T>(_seriesData);

            newSeries._seriesData.UnionWith(dayEntries);
            if (newSeries == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T> AlviVel.Common.Collections.DaySeries`1::AddRange(System.Collections.Generic.IEnumerable`1<AlviVel.Common.Interfaces.Support.IEntry`2<AlviVel.Common.Time.Date,T>>)' is null.");
            }
            return newSeries;
        }

        /// <summary>
        /// Forwards to AddEntry and returns the same new series.
        /// </summary>
        [Obsolete("Use AddEntry instead")]
        public ISeries<Date, T> Add(IEntry<Date, T> occurrence)
        {
            if (occurrence == null)
            {
                throw new ArgumentNullException(nameof(occurrence), "[NullGuard] occurrence is null.");
            }

            var entry = AddEntry(occurrence);
            if (entry == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T> AlviVel.Common.Collections.DaySeries`1::Add(AlviVel.Common.Interfaces.Support.IEntry`2<AlviVel.Common.Time.Date,T>)' is null.");
            }
            return entry;
        }

        public ISeries<Date, T> AddEntry(IEntry<Date, T> occurrence)
        {
            if (occurrence == null)
            {
                throw new ArgumentNullException(nameof(occurrence), "[NullGuard] occurrence is null.");
            }

            // The collection initializer calls Add on the copied set. If an equal entry already
            // exists, the occurrence is left out and the returned series has the same count as
            // this one.
            DaySeries<T> newSeries = new DaySeries<T>(_seriesData)
            {
                _seriesData = { occurrence }
            };
            if (newSeries == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Collections.ISeries`2<AlviVel.Common.Time.Date,T> AlviVel.Common.Collections.DaySeries`1::AddEntry(AlviVel.Common.Interfaces.Support.IEntry`2<AlviVel.Common.Time.Date,T>)' is null.");
            }
            return newSeries;
        }

        /// <summary>
        /// Enumerates the live set in sorted order. Because the protected constructor can share
        /// that set, adding to it while an enumeration runs makes the SortedSet enumerator throw.
        /// </summary>
        public IEnumerator<IEntry<Date, T>> GetEnumerator()
        {
            IEnumerator<IEntry<Date, T>> ienumerator = _seriesData.GetEnumerator();
            if (ienumerator == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerator`1<AlviVel.Common.Interfaces.Support.IEntry`2<AlviVel.Common.Time.Date,T>> AlviVel.Common.Collections.DaySeries`1::GetEnumerator()' is null.");
            }
            return ienumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            IEnumerator ienumerable = _seriesData.GetEnumerator();
            if (ienumerable == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.IEnumerator AlviVel.Common.Collections.DaySeries`1::System.Collections.IEnumerable.GetEnumerator()' is null.");
            }
            return ienumerable;
        }
    }
}
