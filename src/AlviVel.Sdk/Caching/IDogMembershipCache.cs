/*
 * Caches a user's dog memberships by user id; Invalidate takes no key, so it cannot target one
 * user.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Sdk.Caching
{
    public interface IDogMembershipCache
    {
        Task<Result<List<DogMembership>>> Get(Id<User> userId);
        Task Invalidate();
    }
}
