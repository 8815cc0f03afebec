/*
 * Builds a parameterless timed cache by reusing the keyed cache with one private key object. The
 * factory builds keyed caches on a shared clock. For parameterless caches, it adapts the value
 * factory to ignore the key and wraps the keyed cache in TimedCache.
 */
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;

namespace AlviVel.Sdk.Caching
{
    public class TimedCache<TValue> : ITimedCache<TValue>
    {
        private readonly object keyObject;
        private readonly ITimedParameterizedCache<object, TValue> _innerCache;
        public TimedCache(ITimedParameterizedCache<object, TValue> innerCache)
        {
            // Each instance creates its own object, so this wrapper only ever reads and writes one
            // entry of its inner cache.
            keyObject = new object();
            _innerCache = innerCache;
        }

        public async Task<Result<TValue>> Get() => await _innerCache.Get(keyObject);

        public async Task Invalidate() => await _innerCache.Invalidate();

        public async Task<bool> HasValue() => await _innerCache.HasValue(keyObject);
    }

    public class TimedCacheFactory : ITimedCacheFactory
    {
        private readonly ITimeNow _timeNow;

        public TimedCacheFactory(ITimeNow timeNow)
        {
            _timeNow = timeNow;
        }

        public ITimedParameterizedCache<TKey, TValue> Create<TKey, TValue>(Func<TKey, Task<Result<TValue>>> valueFactory, TimePeriod timeToLive)
        {
            return new TimedParameterizedCache<TKey, TValue>(valueFactory, timeToLive, _timeNow);
        }

        public ITimedCache<TValue> Create<TValue>(Func<Task<Result<TValue>>> valueFactory, TimePeriod timeToLive)
        {
            // The lambda discards the key object, so the parameterless factory is called whenever
            // that single entry is missing or stale.
            return new TimedCache<TValue>(Create<object, TValue>(o => valueFactory(), timeToLive));
        }
    }
}
