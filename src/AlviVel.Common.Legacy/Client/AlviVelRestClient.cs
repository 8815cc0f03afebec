/*
 * Builds and holds the HTTP clients for an identity server and an API server, and exposes them
 * through the Auth and API wrappers. Initialise must run first: it creates the identity client,
 * then the API client. For credentials holding a refresh token, the API client gets a handler that
 * asks a BearerAuthenticator for tokens. SignIn fetches credentials with a password, then drops
 * and rebuilds the API client so later calls carry bearer tokens. SignOut only swaps in fresh,
 * empty credentials. Credential updates from the bearer authenticator are re-raised through
 * AuthCredentialsUpdated with this client as sender.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Client
{
    public class AlviVelRestClient : IAlviVelRestClient
    {
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;

        private IAlviVelBaseApi _api;
        private HttpClient _apiHttpClient;
        private HttpClient _authHttpClient;
        private BearerAuthenticator _bearerAuthenticator;
        private IAuthCredentials _credentials;
        private readonly IRestClientSettings _settings;

        public event EventHandler<IAuthCredentials> AuthCredentialsUpdated;

        public IAlviVelApi API { get; set; }

        public IAlviVelAuth Auth { get; set; }

        public AlviVelRestClient(
            IRestClientSettings settings,
            ILogger logger,
            ITimeNow timeNow)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
        }

        public AlviVelRestClient(
            IAuthCredentials credentials,
            IRestClientSettings settings,
            ILogger logger,
            ITimeNow timeNow)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
            _credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
        }

        /// <summary>
        /// Order matters: the API setup passes _authHttpClient to BearerAuthenticator, so the
        /// identity client must exist first. Calling this again keeps the existing HTTP clients and
        /// only rebuilds Auth, the Refit proxy and API.
        /// </summary>
        public void Initialise()
        {
            SetUpIdentityServer();
            SetUpAlviVelRefitApi();
        }

        public async Task<AuthResponse> SignIn(string username, string password)
        {
            if (_authHttpClient == null)
                throw new Exception("AuthHttpClient is null, Initialise method has not been called");

            var passwordAuthenticator = new PasswordAuthenticator(_authHttpClient, _settings, _logger, _timeNow);
            Func<Task<IAuthCredentials>> checkCredentials = () => passwordAuthenticator.GetToken(username, password);
            var credentials = await checkCredentials();
            // A null result is reported as invalid credentials; exceptions thrown by GetToken are
            // not caught here and reach the caller.
            if (credentials != null)
            {
                _credentials = credentials;
                // Clearing the client forces SetUpAlviVelRefitApi to build a new one; otherwise
                // the old handler, possibly without bearer support, would be kept.
                _apiHttpClient = null;
                SetUpAlviVelRefitApi();
                return AuthResponse.Success(_credentials);
            }

            return AuthResponse.Error(new[] {new AuthError
            {
                Code = AuthErrorCode.InvalidCredentials,
                Description = "Username and/or password is invalid"
            }});
        }

        public void SignOut()
        {
            // The API HTTP client is not rebuilt here, so an existing bearer handler stays in
            // place and keeps asking the same authenticator, which now holds a new AuthCredentials
            // instance.
            var unauthorisedCreds = new AuthCredentials();
            _credentials = unauthorisedCreds;
            if (_bearerAuthenticator != null)
                _bearerAuthenticator.Credentials = unauthorisedCreds;
        }

        private void HandleAuthCredentialsUpdated(object sender, IAuthCredentials e)
        {
            AuthCredentialsUpdated?.Invoke(this, e);
        }

        private void SetUpAlviVelRefitApi()
        {
            if (_apiHttpClient == null)
            {
                // Bearer support depends only on a non-empty RefreshToken: credentials whose
                // RefreshToken is null or empty get a plain client. Null credentials, as after the
                // credential-less constructor, are treated as empty.
                var credentials = _credentials ?? new AuthCredentials();
                if (!string.IsNullOrEmpty(credentials.RefreshToken))
                {
                    _bearerAuthenticator = new BearerAuthenticator(_authHttpClient, credentials, _settings, _logger, _timeNow);
                    _bearerAuthenticator.AuthCredentialsUpdated += HandleAuthCredentialsUpdated;
                    var handler = new BearerHttpClientHandler(_bearerAuthenticator.GetToken, _logger);
                    _apiHttpClient = BuildHttpClient(_settings.ApiServerBaseUrl, handler);
                }
                else
                {
                    _apiHttpClient = BuildHttpClient(_settings.ApiServerBaseUrl);
                }
            }

            // This runs even when the existing HTTP client was kept, so the Refit proxy and the
            // API wrapper are rebuilt on every call.
            _api = Refit.RestService.For<IAlviVelBaseApi>(_apiHttpClient,
                new Refit.RefitSettings {UrlParameterFormatter = new SpecialistUrlParameterFormatter(), ContentSerializer = new Refit.NewtonsoftJsonContentSerializer()});
            API = new AlviVelApi(_api, _logger, _timeNow);
        }

        private void SetUpIdentityServer()
        {
            if (_authHttpClient == null)
            {
                _authHttpClient = BuildHttpClient(_settings.IdentityServerBaseUrl);
                // This authenticator starts with empty credentials and is not attached to any
                // handler. The API setup replaces it when it finds a refresh token; otherwise only
                // SignOut touches it.
                _bearerAuthenticator = new BearerAuthenticator(_authHttpClient, new AuthCredentials(), _settings, _logger, _timeNow);
                _bearerAuthenticator.AuthCredentialsUpdated += HandleAuthCredentialsUpdated;
            }

            Auth = new AlviVelAuth(_authHttpClient, _logger);
        }

        /// <summary>
        /// Virtual, so a derived class can change how every client here is built. baseUrl must be
        /// absolute or the Uri constructor throws. TimeoutMilliseconds is read as milliseconds, so
        /// 30000 gives a 30-second timeout.
        /// </summary>
        protected virtual HttpClient BuildHttpClient(string baseUrl, HttpMessageHandler handler = null)
        {
            var httpClient = handler == null
                ? new HttpClient()
                : new HttpClient(handler);

            httpClient.BaseAddress = new Uri(baseUrl);
            httpClient.DefaultRequestHeaders.Add("User-Agent", _settings.UserAgent);
            httpClient.DefaultRequestHeaders.Add("Accept-Language", _settings.AcceptLanguage);
            httpClient.Timeout = TimeSpan.FromMilliseconds(_settings.TimeoutMilliseconds);

            return httpClient;
        }
    }
}
