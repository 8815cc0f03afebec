/*
 * Memoizes factory results per key in a private dictionary: Get returns the stored value when the
 * key is present, and otherwise calls the factory once, stores its result and returns it. Null
 * keys, null factories and null values are rejected with exceptions, so callers only ever receive
 * non-null values from Get. Enumeration walks the stored pairs, including any null value a factory
 * produced.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace AlviVel.Common.Shared.Caching
{
    public class ResilientCache<TKey, TValue> : IResilientCache<TKey, TValue>
    {
        public TValue Get(TKey key, Func<TKey, TValue> valueFactory)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key), "[NullGuard] key is null.");
            }

            if (valueFactory == null)
            {
                throw new ArgumentNullException(nameof(valueFactory));
            }

            // On a hit the factory is skipped, so a stored value is reused even if the factory
            // would now return something else.
            if (_cache.TryGetValue(key, out var cachedValue))
            {
                if (cachedValue == null)
                {
                    throw new InvalidOperationException("[NullGuard] Return value of method 'TValue AlviVel.Common.Shared.Caching.ResilientCache`2::Get(TKey,System.Func`2<TKey,TValue>)' is null.");
                }

                return cachedValue;
            }

            var createdValue = valueFactory(key);
            // The result is stored before the null check, so a null from the factory stays cached,
            // and later calls for that key throw from the hit branch without running the factory
            // again.
            _cache[key] = createdValue;
            if (createdValue == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'TValue AlviVel.Common.Shared.Caching.ResilientCache`2::Get(TKey,System.Func`2<TKey,TValue>)' is null.");
            }

            return createdValue;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return (IEnumerator<KeyValuePair<TKey, TValue>>)_cache.GetEnumerator() ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.Collections.Generic.IEnumerator`1<System.Collections.Generic.KeyValuePair`2<TKey,TValue>> AlviVel.Common.Shared.Caching.ResilientCache`2::GetEnumerator()' is null.");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)_cache).GetEnumerator() ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.Collections.IEnumerator AlviVel.Common.Shared.Caching.ResilientCache`2::System.Collections.IEnumerable.GetEnumerator()' is null.");
        }

        private readonly Dictionary<TKey, TValue> _cache = new Dictionary<TKey, TValue>();
    }
}
