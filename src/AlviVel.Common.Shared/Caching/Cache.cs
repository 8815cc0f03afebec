/*
 * Synchronous counterpart of AsyncCache: Get returns the stored value for a key, or calls the
 * factory and keeps its result for later calls. There is no locking, and entries are never
 * removed.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Shared.Caching
{
    public class Cache<TKey, TValue> : ICache<TKey, TValue>
    {
        readonly Func<TKey, TValue> _valueFactory;
        readonly Dictionary<TKey, TValue> _values;

        public Cache(Func<TKey,TValue> valueFactory)
        {
            if (valueFactory == null) throw new ArgumentNullException(nameof(valueFactory));
            _values = new Dictionary<TKey, TValue>();
            _valueFactory = valueFactory;
        }

        public TValue Get(TKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));

            if (_values.TryGetValue(key, out var value))
                return value;

            // If the factory throws, nothing is stored and the key stays missing.
            var valueFactoryResult = _valueFactory(key); 
            
            _values[key] = valueFactoryResult;
            return valueFactoryResult;
        }
    }
}
