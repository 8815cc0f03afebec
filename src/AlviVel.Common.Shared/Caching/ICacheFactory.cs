using System;
using AlviVel.Common.Shared.Factory;

namespace AlviVel.Common.Shared.Caching
{
    /// <summary>
    /// Makes a cache that fills itself from the given lookup.
    /// </summary>
    public interface ICacheFactory<TKey, TValue>
        : IFactory<ICache<TKey, TValue>, Func<TKey, TValue>>
    {
    }
}
