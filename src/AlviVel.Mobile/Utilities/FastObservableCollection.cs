namespace AlviVel.Mobile.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Vanilla <see cref="ObservableCollection{T}"/> implementation optimized
    /// via additional <see cref="AddRange"/> and <see cref="AddRangeSorted"/> functions.
    /// </summary>
    /// <typeparam name="T">Base type.</typeparam>
    public class FastObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FastObservableCollection{T}"/> class.
        /// </summary>
        public FastObservableCollection()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="FastObservableCollection{T}"/> class.
        /// </summary>
        /// <param name="collection"></param>
        public FastObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="FastObservableCollection{T}"/> class.
        /// </summary>
        /// <param name="list"></param>
        public FastObservableCollection(List<T> list)
            : base(list)
        {
        }

        /// <summary>
        /// Adds range of items to collection while notifying once after.
        /// </summary>
        /// <param name="collection"> Collection. </param>
        /// <param name="notificationMode"> Notification mode. </param>
        /// <exception cref="ArgumentException">
        /// Thrown when collection argument is not acceptable.
        /// </exception>
        public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            // Only Add and Reset are accepted; any other mode throws before the collection
            // changes.
            switch (notificationMode)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (collection == null)
                        {
                            throw new ArgumentNullException("collection");
                        }

                        // Throws InvalidOperationException if called from a CollectionChanged
                        // handler while more than one handler is attached.
                        this.CheckReentrancy();
                        // Captured before adding so the event reports where the new block starts:
                        // 3 existing items plus 2 new gives index 3.
                        var startingIndex = Count;

                        // A List is used as given; any other sequence is copied once so it is
                        // enumerated only once and the event lists exactly what was added.
                        var items = collection as List<T> ?? new List<T>(collection);

                        foreach (var i in items)
                        {
                            // Adding to Items directly skips the per-item events
                            // ObservableCollection would raise; one batch event follows instead.
                            Items.Add(i);
                        }

                        // "Count" and "Item[]" are the property names ObservableCollection raises
                        // itself, which bindings listen for.
                        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, startingIndex));
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    {
                        if (collection == null)
                        {
                            throw new ArgumentNullException(nameof(collection));
                        }

                        CheckReentrancy();

                        // The sequence is enumerated directly. The Reset event carries no items,
                        // so listeners must reload the whole list.
                        foreach (var i in collection)
                        {
                            Items.Add(i);
                        }

                        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }

                    break;

                default:
                    throw new ArgumentException("Mode must be either Add or Reset for AddRange.", nameof(notificationMode));
            }
        }

        /// <summary>
        /// Adds in a sorted order based on key selector and given direction.
        /// </summary>
        /// <typeparam name="TKey"> Key type. </typeparam>
        /// <param name="collection"> Collection. </param>
        /// <param name="keySelector"> Key selector. </param>
        /// <param name="isDescending"> If set to <c>true</c> is descending. </param>
        /// <param name="notificationMode"> Notification mode. </param>
        public void AddRangeSorted<TKey>(IEnumerable<T> collection, Func<T, TKey> keySelector, bool isDescending, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            // Existing and new items are merged and sorted together, so existing items can move.
            // OrderBy is stable: equal keys keep existing items before new ones.
            var finalOrderedCollection = this
                .ToList();

            finalOrderedCollection.AddRange(collection);

            var sortedItems = isDescending ? finalOrderedCollection
                .OrderByDescending(keySelector)
                .ToList() : finalOrderedCollection
                .OrderBy(keySelector)
                .ToList();

            // A null collection or key selector throws before this line and leaves the contents
            // untouched. Clear raises its own Reset event, so listeners see two notifications.
            Clear();

            AddRange(sortedItems, notificationMode);
        }

        /// <summary>
        /// Do a hard reset on the collecitons contents.
        /// </summary>
        /// <param name="range"></param>
        public void Reset(IEnumerable<T> range)
        {
            // Raises a Reset event from Clear, then one Add event for the new range.
            this.Clear();
            this.AddRange(range);
        }
    }
}
