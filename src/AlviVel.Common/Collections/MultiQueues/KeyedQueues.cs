/*
 * Keeps a separate first-in, first-out queue of items for each key. Items are added to a key's
 * queue in batches, and the queue is created the first time that key is used. A key's queue can be
 * drained in one call. Keys are held in a plain Dictionary, and each queue is a ConcurrentQueue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using AlviVel.Common.Extensions;

namespace AlviVel.Common.Collections.MultiQueues
{
    public class KeyedQueues<TKey, TItem> : IKeyedQueues<TKey, TItem>
    {
        private readonly Dictionary<TKey, ConcurrentQueue<TItem>> _dictionaryOfQueues;

        public KeyedQueues()
        {
            _dictionaryOfQueues = new Dictionary<TKey, ConcurrentQueue<TItem>>();
        }

        public void EnqueueMultipleFor(TKey key, IEnumerable<TItem> items)
        {
            if (key == null) throw new ArgumentNullException(nameof(key), "[NullGuard] key is null.");

            if (items == null) throw new ArgumentNullException(nameof(items), "[NullGuard] items is null.");

            // Creates the key's queue lazily on the first enqueue, and later batches for the same
            // key append to that queue.
            if (!_dictionaryOfQueues.ContainsKey(key))
                _dictionaryOfQueues.Add(key, new ConcurrentQueue<TItem>());

            _dictionaryOfQueues[key].EnqueueMultiple(items);
        }

        public IEnumerable<TItem> DequeueAllFor(TKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key), "[NullGuard] key is null.");

            // Draining leaves the key's now-empty queue in the dictionary, so later enqueues for
            // that key reuse it.
            if (_dictionaryOfQueues.ContainsKey(key)) return _dictionaryOfQueues[key].DequeueAll() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<TItem> AlviVel.Common.Collections.MultiQueues.KeyedQueues`2::DequeueAllFor(TKey)' is null.");

            // An unknown key yields an empty list rather than an error, and no queue is created
            // for it.
            return new List<TItem>() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<TItem> AlviVel.Common.Collections.MultiQueues.KeyedQueues`2::DequeueAllFor(TKey)' is null.");
        }
    }
}
