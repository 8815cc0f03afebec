/*
 * Defines time-limited caches built from an async value factory: the factory makes either a
 * single-value cache or one keyed by a parameter, each given a TimePeriod time-to-live.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;

namespace AlviVel.Sdk.Caching
{
    public interface ITimedCacheFactory
    {
        /// <summary>
        /// valueFactory is called with the requested key.
        /// </summary>
        ITimedParameterizedCache<TKey, TValue> Create<TKey, TValue>(Func<TKey, Task<Result<TValue>>> valueFactory,
            TimePeriod timeToLive);

        ITimedCache<TValue> Create<TValue>(Func<Task<Result<TValue>>> valueFactory, TimePeriod timeToLive);
    }

    public interface ITimedCache<TValue>
    {
        Task<Result<TValue>> Get();
        Task Invalidate();
        Task<bool> HasValue();
    }

    public interface ITimedParameterizedCache<TKey, TValue>
    {
        Task<bool> HasValue(TKey key);
        Task<Result<TValue>> Get(TKey key);
        Task Invalidate();
    }
}
