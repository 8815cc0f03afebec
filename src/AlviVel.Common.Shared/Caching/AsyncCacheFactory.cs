/*
 * Builds a new, empty AsyncCache around the given factory; each Make call returns a separate cache
 * with its own dictionary.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Factory;

namespace AlviVel.Common.Shared.Caching
{
    public class AsyncCacheFactory<TKey, TValue>
        : IAsyncCacheFactory<TKey, TValue>
    {
        public IAsyncCache<TKey, TValue> Make(Func<TKey, Task<TValue>> input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            return new AsyncCache<TKey, TValue>(input);
        }
    }
}
