using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;

namespace AlviVel.Common.Interfaces.Storage
{
    /// <summary>
    /// Only GetOwnerIds is asynchronous; the ownership checks are synchronous. The checks return a
    /// plain bool, so a missing user and a dog not attached to that user both give false. When the
    /// caller must tell those apart, GetUserIdForToken reports a missing user as an empty Maybe.
    /// ValidDogsForUser treats an empty list as false, not as vacuously true, so callers with no
    /// dogs to check get false. The token methods take IPrincipal, so any principal implementation
    /// can be passed.
    /// </summary>
    public interface IUserDogService
    {
        /// <summary>
        /// Get a collection of IDs which are owners of a provided dogID.
        /// </summary>
        /// <param name="dogId">The dog to search for users with.</param>
        /// <returns>Collection of user ids which are attached to the dog (of dogId).</returns>
        Task<IEnumerable<Guid>> GetOwnerIds(Guid dogId);

        /// <summary>
        /// Check if a specified user has a given dog associated with their account.
        /// </summary>
        /// <param name="userId">User to search through.</param>
        /// <param name="dogId">Dog id for the user to contain.</param>
        /// <returns>True:  The user id has been found &amp; that same user contains the specified dog id.
        ///          False: User not found. Or, User doesn't have the specified dog attached.</returns>
        bool ValidDogForUser(Guid userId, Guid dogId);

        /// <summary>
        /// Check if provided list of dogs are all attached a specified user.
        /// </summary>
        /// <param name="userId">User to search through.</param>
        /// <param name="dogIds">List of dogs to check for.</param>
        /// <returns>True:  The user id has been found &amp; that same user contains the provided list of dog ids.
        ///          False: Failed for any of the following...
        ///          - User not found.
        ///          - User missing one or more of the dogs from the provided list.
        ///          - List of dogs to search for is empty.</returns>
        bool ValidDogsForUser(Guid userId, List<Guid> dogIds);

        /// <summary>
        /// Check if a specified dog belongs to a user with the given authentication token.
        /// </summary>
        /// <param name="claimsPrincipal">Authentication token of the current principal. e.g. authentication token.</param>
        /// <param name="dogId">Dog id for the user to contain.</param>
        /// <returns>True:  The authentication token tied to a user, and that user has the specified dog.
        ///          False: User not found via token. Or, token valid but user doesn't have the specified dog.</returns>
        bool ValidDogForToken(IPrincipal claimsPrincipal, Guid dogId);

        /// <summary>
        /// Fetch a user id from a provided authentication token. e.g. the current application user.
        /// </summary>
        /// <param name="claimsPrincipal">Authentication token of the current principal. e.g. authentication token.</param>
        /// <returns>User found with a matching authentication token.</returns>
        Maybe<Guid> GetUserIdForToken(IPrincipal claimsPrincipal);
    }
}
