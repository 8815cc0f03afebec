/*
 * Caches average activity blocks for 10 minutes, keyed by user, dog and time window. The cache
 * factory is given GetInner as its loader and TimeToLive as the entry lifetime. Get only builds
 * the key tuple and asks the cache, which calls GetInner to reach the activity API.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Identification;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;
using AlviVel.Mobile.Models;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Connections.API.Activity;
using AlviVel.Sdk.Caching;
using Dog = AlviVel.Common.Domain.Dog;
using User = AlviVel.Common.Domain.User;

namespace AlviVel.Mobile.UI.Services.Summary.Average
{
    public class AverageActivityBlockCache : IAverageActivityBlockCache
    {
        /// <summary>
        /// This is the lifetime passed to the cache factory for every entry this class creates.
        /// </summary>
        private static TimePeriod TimeToLive = TimePeriod.FromMinutes(10);
        private readonly IActivityClientApi _activityClientApi;
        private readonly ITimedParameterizedCache<(Id<User> userId, Id<Dog> dogId, UtcTime startTime, UtcTime endTime), IEnumerable<ActivityBlock>> _timedCache;

        public AverageActivityBlockCache(IActivityClientApi activityClientApi, ITimedCacheFactory timedCacheFactory)
        {
            _activityClientApi = activityClientApi;
            _timedCache = timedCacheFactory.Create<(Id<User> userId, Id<Dog> dogId, UtcTime startTime, UtcTime endTime), IEnumerable<ActivityBlock>>(GetInner, TimeToLive);
        }

        public async Task<Result<IEnumerable<ActivityBlock>>> Get(Id<User> userId, Id<Dog> dogId, UtcTime startTime, UtcTime endTime)
        {
            return await _timedCache.Get((userId, dogId, startTime, endTime));
        }

        private async Task<Result<IEnumerable<ActivityBlock>>> GetInner((Id<User> userId, Id<Dog> dogId, UtcTime startTime, UtcTime endTime) args)
        {
            // The user id is dropped here: the API call needs only the dog and window. It still
            // forms part of the cache key, so two users asking about the same dog and window get
            // separate entries.
            var (_, dogId, startTime, endTime) = args;

            return await _activityClientApi.GetAverageActivityBlocks(dogId, startTime, endTime);
        }
    }
}
