/*
 * Keeps a separate queue of items for each key; items are enqueued in batches and dequeued all at
 * once for one key.
 */
using System.Collections.Generic;

namespace AlviVel.Common.Collections.MultiQueues
{
    public interface IKeyedQueues<TKey, TItem>
    {
        IEnumerable<TItem> DequeueAllFor(TKey key);

        void EnqueueMultipleFor(TKey key, IEnumerable<TItem> items);
    }
}
