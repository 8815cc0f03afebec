/*
 * Runs caller-supplied work on behalf of the signed-in user. It checks that the user context has a
 * user id, loads that user through the repository facade, and passes the user to the callback.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.State;
using NullGuard;
using AlviVel.Common.Facade;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Sdk.Context
{
    public class ApplicationContextHandler : IApplicationContextHandler
    {
        private readonly IApplicationUserContext _context;
        private readonly IRepositoryFacade<User> _userFacade;

        public struct Errors
        {
            /// <summary>
            /// Failure returned by the generic Perform when the context has no user id.
            /// </summary>
            public static readonly ErrorDefinition NoUserId = new ErrorDefinition("NoUserId", "The IApplicationUserContext has no UserId available.");
        }

        public ApplicationContextHandler([AllowNull] IApplicationUserContext context, [AllowNull] IRepositoryFacade<User> userFacade)
        {
            if (context == null) throw new ArgumentNullException(nameof(context), "[NullGuard] context is null.");
            if (userFacade == null) throw new ArgumentNullException(nameof(userFacade), "[NullGuard] userFacade is null.");
            _context = context;
            _userFacade = userFacade;
        }

        public async Task Perform(Func<User, Task> function)
        {
            if (function == null) throw new ArgumentNullException(nameof(function), "[NullGuard] function is null.");

            // With no user id, the callback is skipped without any signal to the caller.
            if (CanPerform)
            {
                var user = await GetCurrentUser();
                await function(user);                
            }
        }

        public async Task<Result<T>> Perform<T>(Func<User, Task<T>> function)
        {
            if (function == null) throw new ArgumentNullException(nameof(function), "[NullGuard] function is null.");

            // Unlike the non-generic overload, a missing user id comes back as a failed Result
            // carrying Errors.NoUserId. An exception from the callback or from the user lookup
            // still propagates.
            return CanPerform ? Result.Success(await function(await GetCurrentUser())) : Result<T>.Failure(Errors.NoUserId);            
        }

        private async Task<User> GetCurrentUser()
        {
            // Callers reach this only after CanPerform has seen a user id.
            var userId = _context.UserId.Value;
            var maybe = await _userFacade.GetById(userId);
            // An id with no stored user is an exception here, not a failed Result.
            if (!maybe.HasValue) throw new InvalidOperationException($"No user found for '{userId}' to execute function");
            return maybe.Value;
        }

        /// <summary>
        /// True when the user context currently has a user id, whether or not a user with that id
        /// exists.
        /// </summary>
        private bool CanPerform => _context.UserId.HasValue;
    }
}
