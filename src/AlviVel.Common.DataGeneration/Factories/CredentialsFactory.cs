/*
 * Gives bearer-token credentials built from two constant token strings; the constants are
 * protected so subclasses can reuse them.
 */
using AlviVel.Common.Client.Auth;

namespace AlviVel.Common.DataGeneration.Factories
{
    public class CredentialsFactory
    {
        protected const string AccessToken =
            "ACCESS_TOKEN_PLACEHOLDER";

        protected const string RefreshToken =
            "REFRESH_TOKEN_PLACEHOLDER";

        public static ITokenAuthCredentials Default => new BearerTokenAuthCredentials(AccessToken, RefreshToken);
    }
}
