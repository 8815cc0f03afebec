/*
 * Client API contract for membership info, listed for all of a user's dogs or looked up for one
 * dog by Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;

namespace AlviVel.Sdk.ClientApi.Membership
{
    public interface IMembershipClientApi
    {
        Task<Result<List<DogMembership>>> GetMembershipInfoForDogsOfUser(Guid userId);
        Task<Result<Maybe<DogMembership>>> GetMembershipInfoForDog(Guid dogId);
    }
}
