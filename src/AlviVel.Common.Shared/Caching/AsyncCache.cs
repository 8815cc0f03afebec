/*
 * Caches the results of an async factory per key: Get returns a stored value or awaits the factory
 * and stores what it yields. The lock covers only dictionary access and never the await, so
 * concurrent calls for one missing key may each run the factory, and the last result stored wins.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Common.Shared.Caching
{
    public class AsyncCache<TKey, TValue> : IAsyncCache<TKey, TValue>
    {
        readonly Func<TKey, Task<TValue>> _valueFactory;
        readonly Dictionary<TKey, TValue> _existingValues;

        public AsyncCache(Func<TKey, Task<TValue>> valueFactory)
        {
            if(valueFactory == null)
                throw new ArgumentNullException(nameof(valueFactory));
            
            _existingValues = new Dictionary<TKey, TValue>();
            _valueFactory = valueFactory;
        }

        public async Task<TValue> Get(TKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));

            lock (_existingValues)
            {
                if (_existingValues.TryGetValue(key, out var value))
                    return value;
            }

            // If the factory throws, the exception propagates and nothing is stored, so the next
            // Get for that key runs the factory again.
            var valueFactoryResult = await _valueFactory(key); 
            
            lock (_existingValues)
            {
                _existingValues[key] = valueFactoryResult;
            }
            return valueFactoryResult;
        }
    }
}
