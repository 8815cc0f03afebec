/*
 * Wraps an auth API for account registration, verification, code reissue, and token retrieval and
 * refresh. Each public method logs a debug entry first. Four methods then run their API call
 * through the result handler, which supplies the returned Result. The verification wait instead
 * polls the API itself until the account reports verified or its token cancels. The three
 * dependencies are stored once by the constructor and shared read-only by every method.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Logging;
using AlviVel.Common.Monad;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Sdk
{
    public class IdentityPart
    {
        readonly IAuthApi _authApi;
        readonly ILogger _logger;
        readonly IResultHandler _resultHandler;

        public IdentityPart(
            IAuthApi authApi, ILogger logger, IResultHandler resultHandler)
        {
            _authApi = Common.Validation.Guard.AgainstNull(authApi, nameof(authApi));
            _logger = Common.Validation.Guard.AgainstNull(logger, nameof(logger));
            _resultHandler = Common.Validation.Guard.AgainstNull(resultHandler, nameof(resultHandler));
        }

        public async Task<Result<Guid>> RegisterNewIdentityAccount(Email email, string password)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create(
                "Registering New Identity Account : ",
                email)));

            return await _resultHandler.Execute(async () =>
                await _authApi.Register(email, password));
        }

        public async Task<Result> AwaitAccountVerification(
            Guid authId, Maybe<CancellationToken> cancellationToken, TimeSpan pollInterval)
        {
            CancellationTokenSource defaultTokenSource;
            CancellationToken token;

            defaultTokenSource = new CancellationTokenSource();
            Result<bool> result;

            // The one-minute limit applies only when the caller passes no token; a supplied token
            // replaces it, so the wait is then bounded only by that token.
            defaultTokenSource.CancelAfter(TimeSpan.FromMinutes(1));
            token = cancellationToken.HasValue ? cancellationToken.Value : defaultTokenSource.Token;

            _logger.Log(LogEntry.Debug(this, LogData.Create(
                "Awaiting Account Verification : ",
                authId, token, pollInterval)));

            try
            {
                result = await Task.Run(async () =>
                {
                    while (true)
                    {
                        Result<bool> verificationResult = await _authApi.IsUserVerified(authId);
                        _logger.Log(LogEntry.Debug(this, LogData.Create(
                            "Verification Result Recieved : ", verificationResult)));
                        // The loop ends only on a successful call reporting true; failed calls and
                        // false results are retried after the delay. With a 5 second interval and
                        // the default token, that allows about twelve checks.
                        if (verificationResult.Succeeded && verificationResult.Data.Value) { return verificationResult; }
                        // Cancelling the token makes this delay throw TaskCanceledException, which
                        // is caught below. The request itself is not given the token, so an
                        // in-flight check is not interrupted.
                        await Task.Delay(pollInterval, token);
                    }
                }, token);
            }
            catch (TaskCanceledException ex)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex)));
                // Cancellation, including the default timeout, is reported as a Result built with
                // false rather than as an exception.
                return await Task.FromResult(new Result(false));
            }
            return result;
        }

        public async Task<Result> ResendVerificationEmail(Guid authId)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create(
                "Resending Verification: ", authId)));

            return await _resultHandler.Execute(async () =>
                await _authApi.ReissueCode(authId));
        }

        public async Task<Result<ITokenAuthCredentials>> GetApiAccessTokens(
            Email email, string password)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create(
                "Getting Api Access Tokens : ",
                email)));

            return await _resultHandler.Execute(async () =>
                await _authApi.GetToken(email, password));
        }

        public async Task<Result<ITokenAuthCredentials>> RefreshAccessTokensIfRequired(
            ITokenAuthCredentials tokenAuthCredentials)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create(
                "Refreshing access tokens: ")));

            // The refresh call is always made with the given credentials; this method does not
            // check itself whether a refresh is needed.
            return await _resultHandler.Execute(async () =>
                await _authApi.RefreshToken(tokenAuthCredentials));
        }
    }
}
