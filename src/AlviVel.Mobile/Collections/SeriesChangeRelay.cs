/*
 * Keeps a grouped collection in step with a series of timed occurrences by diffing each new series
 * against the previous one. UpdateSeries walks the stored list and the incoming enumerator
 * together and calls AddItem, ReplaceItem or RemoveItem. Each of these changes the private mirror
 * list and the grouped collection in the same step, so the mirror holds exactly the converted
 * items that were last added.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Support;

namespace AlviVel.Mobile.Collections
{
    public class SeriesChangeRelay<TSeriesItem, TGroupCollectionItem>
    {
        /// <summary>
        /// The target collection receives Add with no index, so its own ordering decides where
        /// items appear.
        /// </summary>
        readonly IGroupedCollection<TGroupCollectionItem> _groupedCollection;
        public SeriesChangeRelay(IGroupedCollection<TGroupCollectionItem> groupedCollection)
        {
            _groupedCollection = groupedCollection;
            CurrentSeries = new List<(Occurrence<TSeriesItem> series, TGroupCollectionItem groupedCollectionItm)>();
        }

        /// <summary>
        /// The mirror is kept newest-first by Time, and each occurrence is paired with its
        /// converted item so that the same instance can later be removed.
        /// </summary>
        List<(Occurrence<TSeriesItem> series, TGroupCollectionItem groupedCollectionItm)> CurrentSeries { get; }

        /// <summary>
        /// The new series must ascend by Time while the mirror stays descending. For example, with
        /// mirror times [30,20,10] and new times [10,25,30]: 10 matches, 20 is removed because 25
        /// comes next, 25 is inserted after 30, and 30 matches, giving [30,25,10].
        /// </summary>
        public void UpdateSeries(IEnumerable<Occurrence<TSeriesItem>> newSeries, Func<Occurrence<TSeriesItem>, TGroupCollectionItem> converter)
        {
            using (var newSeriesEnumerator = newSeries.GetEnumerator())
            {
                // no new series, clear all
                bool hasCurrent = newSeriesEnumerator.MoveNext();
                if (!hasCurrent)
                {
                    CurrentSeries.Clear();
                    _groupedCollection.Clear();
                    return;
                }

                // Going from the oldest entry back to index 0 means inserts at i + 1 and removals
                // at i never shift the indices still to be visited.
                for (int i = CurrentSeries.Count - 1; i >= 0; i--)
                {
                    var current = CurrentSeries[i];

                    // Each insert at i + 1 lands ahead of the earlier, older one, which preserves
                    // newest-first order.
                    while (hasCurrent && newSeriesEnumerator.Current != null && newSeriesEnumerator.Current.Time < current.series.Time)
                    {
                        AddItem(i + 1, newSeriesEnumerator, converter);

                        hasCurrent = newSeriesEnumerator.MoveNext();
                    }

                    // Only an occurrence that differs by Equals is rebuilt; an equal one is left
                    // untouched in both places.
                    if (hasCurrent && newSeriesEnumerator.Current != null && newSeriesEnumerator.Current.Time == current.series.Time)
                    {
                        if (!newSeriesEnumerator.Current.Equals(current.series))
                        {
                            // we replace the item
                            ReplaceItem(i, newSeriesEnumerator, converter);
                        }

                        hasCurrent = newSeriesEnumerator.MoveNext();
                    }
                    else
                    {
                        // This is reached when the next new time is later, the input is used up,
                        // or it yields null, so this time is no longer in the series.
                        RemoveItem(i);
                    }
                }

                // Whatever remains is newer than every kept item, so each goes to the front. The
                // loop stops once the enumerator is exhausted.
                while (hasCurrent && newSeriesEnumerator.Current != null)
                {
                    AddItem(0, newSeriesEnumerator, converter);

                    hasCurrent = newSeriesEnumerator.MoveNext();
                }
            }
        }

        void AddItem(int index, IEnumerator<Occurrence<TSeriesItem>> newSeriesEnumerator, Func<Occurrence<TSeriesItem>, TGroupCollectionItem> converter)
        {
            var toAdd = converter(newSeriesEnumerator.Current);
            CurrentSeries.Insert(index, (newSeriesEnumerator.Current, toAdd));
            _groupedCollection.Add(toAdd);
        }

        /// <summary>
        /// The old instance is removed before the replacement is added, and the mirror slot is
        /// overwritten in place.
        /// </summary>
        void ReplaceItem(int index, IEnumerator<Occurrence<TSeriesItem>> newSeriesEnumerator, Func<Occurrence<TSeriesItem>, TGroupCollectionItem> converter)
        {
            _groupedCollection.Remove(CurrentSeries[index].groupedCollectionItm);

            var toAdd = converter(newSeriesEnumerator.Current);
            CurrentSeries[index] = (newSeriesEnumerator.Current, toAdd);
            _groupedCollection.Add(toAdd);
        }

        void RemoveItem(int index)
        {
            _groupedCollection.Remove(CurrentSeries[index].groupedCollectionItm);

            CurrentSeries.RemoveAt(index);
        }
    }
}
