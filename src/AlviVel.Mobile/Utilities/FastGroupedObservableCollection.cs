namespace AlviVel.Mobile.Utilities
{
    using System.Collections.Generic;

    /// <summary>
    /// Grouped version of <see cref="FastObservableCollection{T}"/>.
    /// </summary>
    /// <typeparam name="K">Bucket key type.</typeparam>
    /// <typeparam name="T">Bucket item type.</typeparam>
    public class FastGroupedObservableCollection<K, T> : FastObservableCollection<T>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FastGroupedObservableCollection{K,T}"/> class.
        /// </summary>
        /// <param name="key">Bucket key.</param>
        /// <param name="items">Bucket items.</param>
        public FastGroupedObservableCollection(K key, IEnumerable<T> items)
        {
            // Key has a private setter, so a group keeps the key it was built with.
            Key = key;
            // Null items throw ArgumentNullException. An empty sequence still raises one Add
            // event.
            AddRange(items, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
        }

        /// <summary>
        /// Bucket key.
        /// </summary>
        /// <value>Bucket key.</value>
        public K Key { get; private set; }
    }
}
