/*
 * Persists bearer token credentials through application state. Storing writes the access and
 * refresh tokens, and reading rebuilds a BearerTokenAuthCredentials from them. Reading fails with
 * an AuthNotStored error when either token is null.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Monad;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.State
{
    /// <inheritdoc cref="IStored{TStorageItem}"/>
    public class StoredAuthCredentials : IStored<ITokenAuthCredentials>
    {
        private readonly IApplicationState _applicationState;

        /// <summary>
        /// See interface.
        /// </summary>
        public StoredAuthCredentials(IApplicationState applicationState)
        {
            _applicationState = applicationState;
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through IStored. It writes no expiry
        /// and always completes at once with success.
        /// </summary>
        Task<Result> IStored<ITokenAuthCredentials>.StoreOrUpdate(ITokenAuthCredentials item)
        {
            _applicationState.OAuthAccessToken = item.AccessToken;
            _applicationState.OAuthRefreshToken = item.RefreshToken;

            return Task.FromResult(Result.Success());
        }

        Task<Result<ITokenAuthCredentials>> IStored<ITokenAuthCredentials>.Get()
        {
            // Both tokens must be non-null. An empty string still counts as stored.
            if (!HasStoredValue)
                return Task.FromResult(new Result<ITokenAuthCredentials>(Common.Error.E.Define("AuthNotStored", "Auth credentials not stored")));

            // The credentials are built fresh from the current state on each call, so a later
            // StoreOrUpdate is reflected by the next Get.
            return Task.FromResult(new Result<ITokenAuthCredentials>(new BearerTokenAuthCredentials(_applicationState.OAuthAccessToken, _applicationState.OAuthRefreshToken)));
        }

        /// <inheritdoc cref="IStored{TStorageItem}.HasStoredValue"/>
        public bool HasStoredValue => _applicationState.OAuthAccessToken != null && _applicationState.OAuthRefreshToken != null;
    }
}
