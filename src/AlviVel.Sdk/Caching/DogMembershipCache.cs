/*
 * Caches each user's dog memberships for ten minutes, keyed by user id, and fetches them from the
 * membership client API on a miss. The constructor hands GetInner to the timed cache factory, so
 * every Get goes through the cache. Invalidate drops the entries for every cached user at once.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Monad;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Sdk.ClientApi.Membership;

namespace AlviVel.Sdk.Caching
{
    public class DogMembershipCache : IDogMembershipCache
    {
        private static readonly TimePeriod TimeToLive = TimePeriod.FromMinutes(10);

        private readonly IMembershipClientApi _membershipClientApi;
        private readonly IResultHandler _resultHandler;
        private readonly ITimedParameterizedCache<Id<User>, List<DogMembership>> _timedCache;

        public DogMembershipCache(IMembershipClientApi membershipClientApi, IResultHandler resultHandler, ITimedCacheFactory timedCacheFactory)
        {
            _membershipClientApi = membershipClientApi;
            _resultHandler = resultHandler;

            // The cache calls GetInner only when it has no fresh entry for the requested user.
            _timedCache = timedCacheFactory.Create<Id<User>, List<DogMembership>>(GetInner, TimeToLive);
        }


        public async Task<Result<List<DogMembership>>> Get(Id<User> userId) => await _timedCache.Get(userId);

        /// <summary>
        /// The client call runs through the result handler, and its result is what the cache stores
        /// on success.
        /// </summary>
        private async Task<Result<List<DogMembership>>> GetInner(Id<User> userId) => await _resultHandler.Execute(async () => await _membershipClientApi.GetMembershipInfoForDogsOfUser(userId.AsGuid));

        public async Task Invalidate() => await _timedCache.Invalidate();
    }
}
