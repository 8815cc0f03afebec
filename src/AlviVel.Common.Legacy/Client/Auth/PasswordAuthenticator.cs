/*
 * Signs a user in by posting the password grant form, with the client id and scope from the
 * settings, to the identity server's token endpoint through TokenEndpoint.RequestToken. The
 * credentials it returns carry the refresh token that BearerAuthenticator uses for renewal.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Client.Auth
{
    /// <summary>
    /// Signs a user in with the OAuth password grant.
    /// </summary>
    public class PasswordAuthenticator
    {
        /// <summary>
        /// Its BaseAddress must end with a slash, because connect/token is appended to it directly.
        /// </summary>
        private readonly HttpClient _authHttpClient;
        private readonly IRestClientSettings _settings;
        private readonly ILogger _logger;

        public PasswordAuthenticator(HttpClient authHttpClient, IRestClientSettings settings, ILogger logger, ITimeNow timeNow)
        {
            _authHttpClient = authHttpClient ?? throw new ArgumentNullException(nameof(authHttpClient));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Null when the identity server refuses the user name and password; transport failures
        /// are thrown.
        /// </summary>
        public Task<IAuthCredentials> GetToken(string username, string password)
        {
            // No previous refresh token is passed, so an answer without refresh_token yields a
            // null one, and BearerAuthenticator's GetToken then throws AuthExpiredException once
            // the access token expires.
            return TokenEndpoint.RequestToken(_authHttpClient, new[]
            {
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("username", username),
                new KeyValuePair<string, string>("password", password),
                new KeyValuePair<string, string>("client_id", _settings.ClientId),
                new KeyValuePair<string, string>("scope", _settings.Scope)
            }, null, _logger, this);
        }
    }
}
