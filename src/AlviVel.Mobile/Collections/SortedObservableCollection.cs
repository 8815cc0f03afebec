/*
 * An ObservableCollection that keeps its items ordered by a comparer, defaulting to
 * Comparer<T>.Default. Every path that goes through InsertItem has its requested index replaced by
 * a position found by binary search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AlviVel.Mobile.Collections
{
    public class SortedObservableCollection<T> : ObservableCollection<T>
    {
        IComparer<T> _comparer;

        public SortedObservableCollection() : this(Comparer<T>.Default) { }

        public SortedObservableCollection(IComparer<T> comparer) => _comparer = comparer;

        public SortedObservableCollection(IEnumerable<T> collection) : this(collection, Comparer<T>.Default) { }

        public SortedObservableCollection(IEnumerable<T> collection, IComparer<T> comparer) : this(comparer)
        {
            // base.Add still routes through the InsertItem override, so the initial items are
            // sorted as they arrive.
            foreach (var item in collection)
                base.Add(item);
        }

        /// <summary>
        /// The requested index is honoured only when the list is empty, where Add passes 0.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            if (Count > 0)
            {
                index = BinarySearch(item);
            }
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Returns a matching index or else the first index holding a greater item. For example,
        /// with [1,3,5] and 4: the middle value 3 is less, so the low bound becomes 2; the next
        /// middle value 5 is greater, so the high bound becomes 1; the result is 2.
        /// </summary>
        private int BinarySearch(T Item)
        {
            int LowerBoundary = 0;
            int UpperBoundary = Count - 1;

            while (LowerBoundary <= UpperBoundary)
            {
                int Middle = (LowerBoundary + UpperBoundary) / 2;
                int ComparisonResult = _comparer.Compare(this[Middle], Item);
                if (ComparisonResult == 0)
                    return Middle;
                if (ComparisonResult < 0)
                    LowerBoundary = Middle + 1;
                else
                    UpperBoundary = Middle - 1;
            }

            return LowerBoundary;
        }

        protected override void SetItem(int index, T item) => InsertItem(index, item);

        /// <summary>
        /// Using this is a compile error, so no caller can expect a chosen position.
        /// </summary>
        [Obsolete("Sorting will mean index is ignored.", true)]
        public new void Insert(int index, T item) => base.Insert(index, item);

        /// <summary>
        /// Using this is a compile error, and the body does nothing, since a move would break the
        /// order.
        /// </summary>
        [Obsolete("Sorting will mean move is ignored.", true)]
        public new void Move(int oldIndex, int newIndex) { }
    }
}
