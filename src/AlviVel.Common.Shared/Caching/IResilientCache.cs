/*
 * Declares a cache that fills missing entries from a caller's factory and enumerates its stored
 * pairs.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Shared.Caching
{
    public interface IResilientCache<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        TValue Get(TKey key, Func<TKey, TValue> valueFactory);
    }
}
