/*
 * Membership queries for dogs, plus cache control through ForceCacheReset and Invalidate, and a
 * small flag for whether occurrences have been synced.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;

namespace AlviVel.Sdk.Parts
{
    public interface IMembershipSdkPart
    {
        /// <summary>
        /// Takes the user's dogs and returns, inside a Result, those that have no membership.
        /// </summary>
        Task<Result<List<Dog>>> OnlyDogsThatDontHaveMembership(IEnumerable<Dog> dogsOfUser);
        Task<Result<bool>> HasMembership(Id<Dog> dogId);
        Task<Result<bool>> HasActiveMembershipNowForUser(Id<Dog> dogId);
        Task<Result<Maybe<Membership>>> GetMembership(Id<Dog> dogId);
        /// <summary>
        /// ForceCacheReset returns a Result, whereas Invalidate returns a bare Task.
        /// </summary>
        Task<Result> ForceCacheReset();
        Task Invalidate();
        Task<Result<List<DogMembership>>> GetDogMemberships();
    }

    public interface IOccurrencesSyncState
    {
        bool Updated();
        void SetUpdated();
    }
}
