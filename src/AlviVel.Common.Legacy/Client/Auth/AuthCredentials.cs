/*
 * Holds one sign-in's tokens: the access token, its UTC expiry, the refresh token and the auth id,
 * which TokenEndpoint takes from the JWT's sub claim.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Client.Auth
{
    public class AuthCredentials : IAuthCredentials
    {
        /// <summary>
        /// Leaves every value unset, which BearerAuthenticator treats as having no current token.
        /// </summary>
        public AuthCredentials()
        {
        }

        public AuthCredentials(string accessToken, UtcTime accessTokenExpiryUtc, string refreshToken, Guid authId)
        {
            AccessToken = accessToken;
            AccessTokenExpiryUtc = accessTokenExpiryUtc;
            RefreshToken = refreshToken;
            AuthId = authId;
        }

        public string AccessToken { get; set; }

        public UtcTime AccessTokenExpiryUtc { get; set; }

        public string RefreshToken { get; set; }

        public Guid AuthId { get; set; }
    }
}
