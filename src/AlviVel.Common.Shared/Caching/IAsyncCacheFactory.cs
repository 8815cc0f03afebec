using System;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Factory;

namespace AlviVel.Common.Shared.Caching
{
    /// <summary>
    /// Makes an async cache that fills itself from the given lookup.
    /// </summary>
    public interface IAsyncCacheFactory<TKey, TValue>
        : IFactory<IAsyncCache<TKey, TValue>, Func<TKey, Task<TValue>>>
    {
    }
}
