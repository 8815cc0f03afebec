/*
 * Keeps one value per key together with the time it was fetched, and drops entries older than the
 * time to live before each lookup. Get, HasValue and Invalidate each run their body through
 * _lock.RunOrWait. Only successful factory results are stored, so a failed fetch is tried again on
 * the next Get.
 */
using AlviVel.Common.Locking;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;

namespace AlviVel.Sdk.Caching
{
    public class TimedParameterizedCache<TKey, TValue> : ITimedParameterizedCache<TKey, TValue>
    {
        private readonly Func<TKey, Task<Result<TValue>>> _valueFactory;
        private readonly TimePeriod _timeToLive;
        private readonly ITimeNow _timeNow;


        private readonly WaitLock _lock = new();
        private readonly Dictionary<TKey, (UtcTime, TValue)> _timestampedValues = new();


        public TimedParameterizedCache(Func<TKey, Task<Result<TValue>>> valueFactory, TimePeriod timeToLive, ITimeNow timeNow)
        {
            _valueFactory = valueFactory;
            _timeToLive = timeToLive;
            _timeNow = timeNow;
        }


        public async Task<bool> HasValue(TKey key) =>
            await _lock.RunOrWait(() =>
            {
                RemoveStaleKeys(_timeNow.UtcNow);
                return Task.FromResult(_timestampedValues.ContainsKey(key));
            });

        /// <summary>
        /// An entry expires only when its age is strictly greater than the time to live. With ten
        /// minutes, an entry stored at minute 0 is still returned at minute 10 and removed at
        /// 10:01.
        /// </summary>
        private void RemoveStaleKeys(UtcTime now)
        {
            var staleKeys = _timestampedValues
                .Where(x => now - x.Value.Item1 > _timeToLive)
                .Select(x => x.Key)
                .ToList();

            foreach (var k in staleKeys)
                _timestampedValues.Remove(k);
        }

        public async Task<Result<TValue>> Get(TKey key) =>
            await _lock.RunOrWait(async () =>
            {
                // The time is read once and used both for expiry and as the new entry's timestamp,
                // so an entry's age counts from before the factory call.
                var now = _timeNow.UtcNow;
                RemoveStaleKeys(now);

                if (_timestampedValues.TryGetValue(key, out var timestampedValue))
                    return new Result<TValue>(timestampedValue.Item2);

                // The factory is awaited inside the lock body, so this Get finishes its fetch and
                // store before its lock call completes.
                var freshValueResult = await _valueFactory(key); 
                if (freshValueResult.Failed)
                    return new Result<TValue>(freshValueResult.Error.Value);

                var freshValue = freshValueResult.Data.Value;
                _timestampedValues[key] = (now, freshValue);
                return new Result<TValue>(freshValue);
            });

        public async Task Invalidate() =>
            await _lock.RunOrWait(() =>
            {
                _timestampedValues.Clear();
                return Task.FromResult(new object());
            });
    }
}
