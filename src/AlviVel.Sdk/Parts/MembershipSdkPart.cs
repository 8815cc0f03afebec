/*
 * Answers membership questions for the signed-in user's dogs from the per-user membership cache.
 * Every query reads memberships through GetDogMemberships, which keys the cache by the user id in
 * the application context, and maps the list through Result.Select. OnlyDogsThatDontHaveMembership
 * and ForceCacheReset invalidate the cache first, so they work from a new server fetch.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.State;
using AlviVel.Maybe;
using AlviVel.Sdk.Caching;

namespace AlviVel.Sdk.Parts
{
    public class MembershipSdkPart : SdkPart, IMembershipSdkPart
    {
        private readonly IDogMembershipCache _dogMembershipCache;
        private readonly IApplicationUserContext _userContext;

        public MembershipSdkPart(IDogMembershipCache dogMembershipCache, IApplicationUserContext userContext)
        {
            _dogMembershipCache = dogMembershipCache;
            _userContext = userContext;
        }

        public async Task<Result<List<Dog>>> OnlyDogsThatDontHaveMembership(IEnumerable<Dog> dogsOnDevice)
        {
            // An empty collection returns an empty list without invalidating the cache or
            // contacting the server.
            if (dogsOnDevice?.Count() == 0)
                return Result.Success(new List<Dog>());

            await Invalidate();
            return (await GetDogMemberships()).Select(dogMemberships =>
            {
                var dogsThatDontHaveMembership = new List<Dog>();
                // A local dog is kept when no server membership has a DogId whose Guid equals the
                // dog's Id. With local dogs A and B and a membership for A only, B is returned.
                foreach (var localDog in dogsOnDevice)
                    if (!dogMemberships.Any(serverMembership => serverMembership.DogId.AsGuid == localDog.Id))
                        dogsThatDontHaveMembership.Add(localDog);
                return dogsThatDontHaveMembership;
            });
        }

        public async Task<Result<bool>> HasMembership(Id<Dog> dogId) =>
            (await GetMembership(dogId)).Select(membershipMaybe => membershipMaybe.HasValue);

        /// <summary>
        /// The result is true only when a membership exists, is backed by a benefactor, and that
        /// benefactor is the current user. Any other origin gives false.
        /// </summary>
        public async Task<Result<bool>> HasActiveMembershipNowForUser(Id<Dog> dogId) =>
            (await GetMembership(dogId)).Select(membershipMaybe =>
                membershipMaybe.IsSomething() &&
                membershipMaybe.Value.Origin is MembershipOrigin.BenefactorBacked benefactorBacked &&
                benefactorBacked.BenefactorId.AsGuid == _userContext.UserId.Value);

        public async Task<Result<Maybe<Membership>>> GetMembership(Id<Dog> dogId) =>
            (await GetDogMemberships()).Select(memberships =>
                memberships
                    .SingleMaybe(dogMembership => dogMembership.DogId == dogId)
                    .Select(dogMembership => dogMembership.Membership));

        public async Task<Result> ForceCacheReset()
        {
            await Invalidate();
            // Refetching right after invalidating fills the cache again, and the fetch's own
            // result is returned.
            return await GetDogMemberships();
        }

        public async Task Invalidate() => await _dogMembershipCache.Invalidate();

        public Task<Result<List<DogMembership>>> GetDogMemberships() =>
            _dogMembershipCache.Get(new Id<User>(_userContext.UserId.Value));
    }
}
