using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace AlviVel.Mobile.Utilities.Utilities
{
    /// <summary>
    /// <see cref="ObservableCollection{T}"/> that adds a range of items with one change event
    /// instead of one per item.
    /// </summary>
    public class FastObservableCollection<T> : ObservableCollection<T>
    {
        public FastObservableCollection()
        {
        }

        public FastObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Adds the items and then raises a single event: an Add event listing them, or with
        /// <see cref="NotifyCollectionChangedAction.Reset"/> a Reset event. Other modes throw.
        /// </summary>
        public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            if (notificationMode != NotifyCollectionChangedAction.Add && notificationMode != NotifyCollectionChangedAction.Reset)
            {
                throw new ArgumentException("Mode must be either Add or Reset for AddRange.", nameof(notificationMode));
            }

            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            CheckReentrancy();

            var startingIndex = Count;
            var items = new List<T>(collection);
            foreach (var item in items)
            {
                Items.Add(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(notificationMode == NotifyCollectionChangedAction.Add
                ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, startingIndex)
                : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Replaces the whole contents with the given items.
        /// </summary>
        public void Reset(IEnumerable<T> range)
        {
            Clear();
            AddRange(range);
        }
    }
}
