/*
 * Keeps items in a single SortedObservableCollection ordered by the comparer given to the
 * constructor, exposing them through the grouped-collection interfaces without any grouping. Add,
 * Clear and Remove go straight to the inner collection and then raise ChildrenChanged.
 * CollectionChanged subscriptions are passed through to the inner collection, and its
 * PropertyChanged events are re-raised as this object's own until Dispose detaches that handler.
 * Subclasses supply Range.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Collections
{
    /// <summary>
    /// Flat sorted collection of items kept in the order set by the comparer.
    /// </summary>
    public abstract class ItemCollection<TItem,TComparable> : PropertyChangedNotifier, IReadonlyObservableCollection<TItem>, IGroupedCollection<TItem>, IGroupRange<TComparable>
        where TItem : IGroupItemValue<TComparable>
        where TComparable : IComparable, IComparable<TComparable>
        {
        private readonly SortedObservableCollection<TItem> _items;

        protected ItemCollection(IComparer<TItem> comparer)
        {
            // The inner collection holds this handler, and so a reference to this object, until
            // Dispose removes it.
            _items = new SortedObservableCollection<TItem>(comparer);
            ((System.ComponentModel.INotifyPropertyChanged)_items).PropertyChanged += RaisePropertyChangedEvent;
        }

        /// <summary>
        /// The cast picks the IReadOnlyCollection Count of the inner collection.
        /// </summary>
        public int Count => ((System.Collections.Generic.IReadOnlyCollection<TItem>)_items).Count;

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            // Handlers are attached to the inner collection itself rather than stored here.
            add => _items.CollectionChanged += value;
            remove => _items.CollectionChanged -= value;
        }

        public abstract IRange<TComparable> Range { get; }

        public void Add(TItem item)
        {
            _items.Add(item);
            // Raised only after the inner collection has changed, so handlers see the new
            // contents.
            RaiseChildrenChanged();
        }

        public void Clear()
        {
            _items.Clear();
            RaiseChildrenChanged();
        }

        /// <summary>
        /// ChildrenChanged fires even when nothing was removed.
        /// </summary>
        public bool Remove(TItem item)
        {
            var ret = _items.Remove(item);
            RaiseChildrenChanged();
            return ret;
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            // The cast selects the inner collection's generic IEnumerable<TItem> enumerator.
            return ((System.Collections.Generic.IEnumerable<TItem>)_items).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<TItem>) _items).GetEnumerator();
        }

        /// <summary>
        /// Protected, so only subclasses can subscribe; it fires after every Add, Clear and Remove.
        /// </summary>
        protected event EventHandler ChildrenChanged;

        private void RaiseChildrenChanged()
        {
            ChildrenChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dispose()
        {
            ((System.ComponentModel.INotifyPropertyChanged)_items).PropertyChanged -= RaisePropertyChangedEvent;
        }
    }
}
