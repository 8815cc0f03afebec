/*
 * Keeps items in groups that stay sorted by the comparer passed to the constructor. Each added
 * item goes to the first group whose Range contains the item's RangeComparer value; when no group
 * does, the subclass builds one through CreateNewGroup. A group is dropped once removing an item
 * leaves it empty. Changes to the list of groups reach subscribers through CollectionChanged and
 * forwarded PropertyChanged, while every add, remove and clear also raises the protected
 * ChildrenChanged event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Collections
{
    public abstract class GroupCollection<TItem, TGroup, TComparable> : PropertyChangedNotifier,
        IDisposable, IReadonlyObservableCollection<TGroup>, IGroupedCollection<TItem>, IGroupRange<TComparable>
        where TItem : IGroupItemValue<TComparable>
        where TGroup : IGroupedCollection<TItem>, IGroupRange<TComparable>
        where TComparable : IComparable, IComparable<TComparable>
    {
        /// <summary>
        /// Holds the groups, not the items; the items live inside each group.
        /// </summary>
        private readonly SortedObservableCollection<TGroup> _groups;

        protected GroupCollection(IComparer<TGroup> comparer)
        {
            _groups = new SortedObservableCollection<TGroup>(comparer);
            ((System.ComponentModel.INotifyPropertyChanged)_groups).PropertyChanged += RaisePropertyChangedEvent;
        }

        public int Count => _groups.Count;

        /// <summary>
        /// Handlers are attached straight to the inner collection, so they see groups being
        /// inserted and removed, and the event sender is that collection.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => _groups.CollectionChanged += value;
            remove => _groups.CollectionChanged -= value;
        }

        public abstract IRange<TComparable> Range { get; }

        public void Add(TItem item)
        {
            // This is a linear scan. If group ranges overlap, the earliest group in sorted order
            // takes the item.
            var matchingRange = _groups.FirstOrDefault(g => g.Range.Contains(item.RangeComparer));
            if (matchingRange == null)
            {
                matchingRange = CreateNewGroup(item);
                // The new group enters the sorted list before it holds the item, so the comparer
                // places it as CreateNewGroup built it.
                _groups.Add(matchingRange);
            }
            else
            {
                // The base version returns the same group. An override may hand back a different
                // group instance, and the item is then added to that one.
                matchingRange = IosAddAndRemoveKludge(_groups, matchingRange, item);
            }
            matchingRange.Add(item);
            RaiseChildrenChanged();
        }

        public void Clear()
        {
            // Each group is emptied before the group list itself is cleared.
            foreach (TGroup group in _groups)
            {
                group.Clear();
            }
            _groups.Clear();
            RaiseChildrenChanged();
        }

        public bool Remove(TItem item)
        {
            var matchingRange = _groups.FirstOrDefault(g => g.Range.Contains(item.RangeComparer));
            if (matchingRange == null)
            {
                return false;
            }

            var success = matchingRange.Remove(item);
            // An emptied group is taken out even when the item was not found in it.
            if (matchingRange.Count == 0)
            {
                _groups.Remove(matchingRange);
            }

            // This is raised whenever a group matched, including when the group's Remove returned
            // false.
            RaiseChildrenChanged();
            return success;
        }

        public IEnumerator<TGroup> GetEnumerator()
        {
            return _groups.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _groups.GetEnumerator();
        }

        protected virtual TGroup IosAddAndRemoveKludge(SortedObservableCollection<TGroup> groups, TGroup group, TItem item)
        {
            return group;
        }

        protected abstract TGroup CreateNewGroup(TItem item);

        protected event EventHandler ChildrenChanged;

        private void RaiseChildrenChanged()
        {
            ChildrenChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This only detaches the PropertyChanged forwarding set up in the constructor.
        /// </summary>
        public virtual void Dispose()
        {
            ((System.ComponentModel.INotifyPropertyChanged)_groups).PropertyChanged -= RaisePropertyChangedEvent;
        }
    }
}
