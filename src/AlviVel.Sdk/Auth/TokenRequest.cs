/*
 * Logs in for a fresh token. The supplied login function yields credentials, the auth API is asked
 * for a token with retries, and the outcome replaces the token result before the base refresh
 * logic runs.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Monad;
using Polly;

namespace AlviVel.Sdk.Auth
{
    public class TokenRequest : RefreshRequest
    {
        protected Func<Task<UserCredentials>> _loginFunc;
        protected IAuthApi _authApi;

        public TokenRequest(
            Result<ITokenAuthCredentials> tokenResult,
            IStored<ITokenAuthCredentials> credentialsStorage,
            Func<Task<UserCredentials>> loginFunc,
            IAuthApi authApi)
            : base(tokenResult, credentialsStorage)
        {
            _loginFunc = loginFunc;
            _authApi = authApi;
        }

        public override async Task<Result> Execute()
        {
            var userCredentials = await _loginFunc();

            // Only Failed results trigger a retry, up to four more attempts, so GetToken runs at
            // most five times; exceptions it throws are not retried.
            var tokenRetryPolicy =
                Policy.HandleResult<Result<ITokenAuthCredentials>>(hr => hr.Failed).RetryAsync(4);

            var result = await tokenRetryPolicy.ExecuteAsync(async () => await _authApi.GetToken(userCredentials.Username,
                userCredentials.Password));

            _tokenResult = result;

            // A failure left after the last retry surfaces as an exception, not as a returned
            // Result.
            if (_tokenResult.Failed)
                throw new AuthRequestException(_tokenResult.Error.Value.Message);

            return await base.Execute();
        }
    }
}
