using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Client.Auth
{
    /// <summary>
    /// Supplies the access token for API requests, renewing it with the refresh token when it has
    /// expired or is about to.
    /// </summary>
    public class BearerAuthenticator
    {
        /// <summary>
        /// A token this close to its expiry is renewed first, so it does not lapse on the way.
        /// </summary>
        private const int ExpiryMarginSeconds = 30;

        private readonly HttpClient _authHttpClient;
        private readonly IRestClientSettings _settings;
        private readonly ILogger _logger;
        private readonly ITimeNow _timeNow;
        private readonly SemaphoreSlim _renewal = new SemaphoreSlim(1, 1);

        public event EventHandler<IAuthCredentials> AuthCredentialsUpdated;

        public BearerAuthenticator(HttpClient authHttpClient, IAuthCredentials credentials, IRestClientSettings settings, ILogger logger, ITimeNow timeNow)
        {
            _authHttpClient = authHttpClient ?? throw new ArgumentNullException(nameof(authHttpClient));
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
        }

        public IAuthCredentials Credentials { get; set; }

        /// <summary>
        /// Drops the stored tokens; later requests carry no token until new credentials are set.
        /// </summary>
        public void ResetCredentials()
        {
            Credentials = new AuthCredentials();
        }

        /// <summary>
        /// Requests that find the token expired wait for one renewal and share its result. Throws
        /// AuthExpiredException when there is no refresh token or the server refuses it.
        /// </summary>
        public async Task<string> GetToken()
        {
            if (IsCurrent(Credentials)) return Credentials.AccessToken;

            await _renewal.WaitAsync();
            try
            {
                // Another request may have renewed the token while this one waited.
                var credentials = Credentials;
                if (IsCurrent(credentials)) return credentials.AccessToken;

                if (string.IsNullOrEmpty(credentials.RefreshToken))
                    throw new AuthExpiredException("Access token expired and there is no refresh token");

                var renewed = await TokenEndpoint.RequestToken(_authHttpClient, new[]
                {
                    new KeyValuePair<string, string>("grant_type", "refresh_token"),
                    new KeyValuePair<string, string>("refresh_token", credentials.RefreshToken),
                    new KeyValuePair<string, string>("client_id", _settings.ClientId),
                    new KeyValuePair<string, string>("scope", _settings.Scope)
                }, credentials.RefreshToken, _logger, this);

                if (renewed == null)
                    throw new AuthExpiredException("The identity server refused the refresh token");

                Credentials = renewed;
                AuthCredentialsUpdated?.Invoke(this, renewed);
                return renewed.AccessToken;
            }
            finally
            {
                _renewal.Release();
            }
        }

        private bool IsCurrent(IAuthCredentials credentials)
        {
            var expiry = credentials.AccessTokenExpiryUtc;
            return !string.IsNullOrEmpty(credentials.AccessToken)
                   && expiry != null && expiry.IsValid
                   && _timeNow.UtcNow.AddSeconds(ExpiryMarginSeconds) < expiry;
        }
    }
}
