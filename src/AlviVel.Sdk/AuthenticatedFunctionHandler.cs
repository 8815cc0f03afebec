/*
 * Extends the connection check so that each request also has usable stored token credentials
 * before the wrapped function runs. EnsureCanPerformRequest runs the base connectivity check
 * first. GetAuthRequest then reads the credentials from storage. If they are unexpired, it returns
 * a step that does nothing. Otherwise it refreshes the access token with retries and picks a
 * follow-up step from the outcome. That step's Execute result decides whether the base Execute
 * calls the caller's function, and exceptions along the way are logged and turned into failure
 * results.
 */
using System;
using System.Threading.Tasks;
using NullGuard;
using Polly;
using AlviVel.Common.Client;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Interfaces;
using AlviVel.Common.Error;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Sdk.Auth;

namespace AlviVel.Sdk
{
    public class AuthenticatedFunctionHandler : ConnectedFunctionHandler
    {
        private readonly IStored<ITokenAuthCredentials> _credentialsStorage;
        private readonly IAuthApi _authApi;
        /// <summary>
        /// Supplies user credentials; it is passed only to TokenRequest, which is built when the
        /// refresh fails with an invalid grant.
        /// </summary>
        private readonly Func<Task<UserCredentials>> _loginFunc;
        private AuthRequestBase _authRequest;

        public AuthenticatedFunctionHandler([AllowNull] IConnect connect,
            [AllowNull] IStored<ITokenAuthCredentials> credentialsStorage, [AllowNull] ITimeNow timeNow, 
            [AllowNull] ISerialisation serialisation, [AllowNull] IAuthApi authApi, [AllowNull] ILogger logger, 
            [AllowNull] Func<Task<UserCredentials>> loginFunc) : base(connect, timeNow, serialisation, logger)
        {
            _credentialsStorage = credentialsStorage ?? throw new ArgumentNullException(nameof(credentialsStorage));
            _authApi = authApi ?? throw new ArgumentNullException(nameof(authApi));
            _loginFunc = loginFunc ?? throw new ArgumentNullException(nameof(loginFunc));
        }

        protected override async Task<Result> EnsureCanPerformRequest()
        {
            try
            {
                var connectionResult = await base.EnsureCanPerformRequest();
                if (connectionResult.Failed)
                {
                    return connectionResult;
                }

                _authRequest = await GetAuthRequest();
                return await _authRequest.Execute();
            }
            catch (Exception ex)
            {
                // Exceptions from storage, the refresh or the chosen step all land here, so
                // callers get a failure result instead of a throw.
                _logger.Log(LogLevel.Error, this, ex);

                if (ex.Data.Values.Equals(Common.Error.Errors.IdentityErrors.InvalidGrant))
                {
                    return Result.Failure(Common.Error.Errors.ClientErrors.NotAuthorised);
                }

                return Result.Failure(Common.Error.Errors.ClientErrors.BadRequest);
            }
        }

        private async Task<AuthRequestBase> GetAuthRequest()
        {
            // Retries only while the refresh returns a failed result, not on exceptions.
            // RetryAsync(4) allows up to five attempts in total, with no delay between them.
            var retryPolicy = Polly.Policy.HandleResult<Result<ITokenAuthCredentials>>(hr => hr.Failed)
                .RetryAsync(4);

            var storageResult = await _credentialsStorage.Get();

            if (storageResult.Failed)
            {
                // Missing credentials are raised as an exception so the request fails through the
                // catch block in EnsureCanPerformRequest.
                throw new Exception("No auth credentials are stored.");
            }

            var authCredentials = storageResult.Data.Value;

            // Unexpired credentials need no auth work, so the base step, which simply succeeds, is
            // returned.
            if (!authCredentials.IsExpired(_timeNow, _serialisation))
            {
                return new AuthRequestBase();
            }

            var credentialRetryResult = await retryPolicy.ExecuteAsync(async () =>
            {
                return await authCredentials.RefreshAccessToken(_authApi, _timeNow, _serialisation, _logger);
            });

            if (credentialRetryResult.Failed)
            {
                // An invalid grant is the only refresh failure that yields a step instead of an
                // exception.
                if (credentialRetryResult.Error.Value.Equals(Common.Error.Errors.IdentityErrors.InvalidGrant))
                {
                    return new TokenRequest(credentialRetryResult, _credentialsStorage, _loginFunc, _authApi);
                }

                // Caught and logged by EnsureCanPerformRequest, which returns it as a failure
                // result.
                throw new AuthRequestException("Refresh Token request failed due to internal Error");
            }

            return new RefreshRequest(credentialRetryResult, _credentialsStorage);
        }
    }
}
