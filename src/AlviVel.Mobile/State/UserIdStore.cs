/*
 * Persists the user id through application state under the IStored contract, treating Guid.Empty
 * as not stored.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Error;
using AlviVel.Common.Extensions;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Mobile.State
{
    public class UserIdStore : IStored<Id<User>>
    {
        private readonly IApplicationState _applicationState;

        public UserIdStore(IApplicationState applicationState)
        {
            _applicationState = applicationState;
        }

        public Task<Result> StoreOrUpdate(Id<User> userId)
        {
            // Storing an id whose Guid is Guid.Empty makes HasStoredValue false, so Get then
            // fails.
            _applicationState.UserId = userId.AsGuid;

            return Task.FromResult(Result.Success());
        }

        public Task<Result<Id<User>>> Get()
        {
            // Both branches return tasks that are already complete. Failure carries the shared
            // NotStored definition.
            return HasStoredValue ? 
                Task.FromResult(Result.Success(_applicationState.UserId.ToId<User>())) : 
                Task.FromResult(Result<Id<User>>.Failure(NotStored));
        }

        public bool HasStoredValue => !_applicationState.UserId.Equals(System.Guid.Empty);

        /// <summary>
        /// Static, so every Get failure returns this same error definition.
        /// </summary>
        public static readonly ErrorDefinition NotStored = E.Define("UserIdNotStored", "UserId is not stored");
    }
}
