/*
 * Adapts the OAuth token pair kept in application state to the generic IStored contract, returning
 * tasks that are already complete.
 */
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Error;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Mobile.State
{
    public class StoredAuthCredentials : IStored<ITokenAuthCredentials>
    {
        private readonly IApplicationState _applicationState;

        public StoredAuthCredentials(IApplicationState applicationState)
        {
            _applicationState = applicationState;
        }

        /// <summary>
        /// Explicit interface implementation, so it can only be called through IStored. It writes
        /// both tokens but not the expiry, and it reports success even when a write was only
        /// logged.
        /// </summary>
        Task<Result> IStored<ITokenAuthCredentials>.StoreOrUpdate(ITokenAuthCredentials item)
        {
            _applicationState.OAuthAccessToken = item.AccessToken;
            _applicationState.OAuthRefreshToken = item.RefreshToken;

            return Task.FromResult(Result.Success());
        }

        /// <summary>
        /// Fails with AuthNotStored unless both tokens are non-empty. For example, a stored access
        /// token with a null refresh token gives a failure.
        /// </summary>
        Task<Result<ITokenAuthCredentials>> IStored<ITokenAuthCredentials>.Get()
        {
            if(!HasStoredValue) return Task.FromResult(new Result<ITokenAuthCredentials>(E.Define("AuthNotStored", "Auth credentials not stored")));

            var credentials = new BearerTokenAuthCredentials(_applicationState.OAuthAccessToken, _applicationState.OAuthRefreshToken);

            return Task.FromResult(new Result<ITokenAuthCredentials>(credentials));
        }

        public bool HasStoredValue => !string.IsNullOrEmpty(_applicationState.OAuthAccessToken) && 
                                      !string.IsNullOrEmpty(_applicationState.OAuthRefreshToken);
    }
}
