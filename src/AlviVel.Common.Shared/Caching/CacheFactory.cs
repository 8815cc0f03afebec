/*
 * Builds a new, empty Cache around the given factory; each call returns a separate instance with
 * no shared entries.
 */
using System;
using AlviVel.Common.Shared.Factory;

namespace AlviVel.Common.Shared.Caching
{
    public class CacheFactory<TKey, TValue>
        : ICacheFactory<TKey, TValue>
    {
        public ICache<TKey, TValue> Make(Func<TKey, TValue> input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            return new Cache<TKey, TValue>(input);
        }
    }
}
