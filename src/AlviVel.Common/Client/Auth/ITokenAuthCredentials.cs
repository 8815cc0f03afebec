/*
 * User credentials that hold an access token and a refresh token. Expiry and auth id are extracted
 * from the token with a supplied deserialiser, and IsExpired checks against an injected clock.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.Auth
{
    public interface ITokenAuthCredentials : IHttpAuthCredentials
    {
        /// <summary>
        /// Raised after the access tokens are refreshed, with the refreshed tokens in the event
        /// args.
        /// </summary>
        event EventHandler<RefreshedAccessTokenEventArgs> AccessTokensRefreshed;

        string AccessToken { get; }

        UtcTime ExtractExpiryFromToken(IDeserialise deserialiser);

        string RefreshToken { get; }
        Guid ExtractAuthIdFromToken(IDeserialise deserialiser);
        bool IsExpired(ITimeNow timeNow, IDeserialise deserialiser);
        /// <summary>
        /// Refreshing needs the auth API, a clock, a deserialiser and a logger; the refreshed
        /// credentials come back inside a Result.
        /// </summary>
        Task<Result<ITokenAuthCredentials>> RefreshAccessToken(
            IAuthApi authApi,
            ITimeNow timeNow,
            IDeserialise deserialise,
            ILogger logger);
    }
}
