/*
 * Builds the HTTP clients behind the legacy API and auth wrappers and keeps them in step with
 * sign-in. Initialise must run first: it creates the identity-server client and a bearer
 * authenticator, then the API client, and SignIn throws if the identity-server client is missing.
 * When credentials carry a non-empty refresh token, API requests go through a handler that gets
 * tokens from the bearer authenticator; otherwise the API client has no bearer handler. Credential
 * updates raised by the authenticator are re-raised as AuthCredentialsUpdated, with this client as
 * sender.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Client.API.Legacy;
using AlviVel.Common.Client.Auth.Legacy;
using AlviVel.Common.Legacy.Client;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using Refit;
using AlviVelApi = AlviVel.Common.Client.API.Legacy.AlviVelApi;
using AlviVelAuth = AlviVel.Common.Client.Auth.Legacy.AlviVelAuth;

namespace AlviVel.Common.Client.Rest.Legacy
{
    public class AlviVelRestClient : IAlviVelRestClient
    {
        private readonly IRestClientSettings _settings;
        private readonly IAuthCredentials? _credentials;
        private readonly ILogger _logger;
        private readonly ITimeNow _timeNow;
        public IAlviVelApi API { get; set; }
        public IAlviVelAuth Auth { get; set; }
        private IAlviVelBaseApi _api;
        private HttpClient? _apiHttpClient;
        private HttpClient? _authHttpClient;
        private BearerAuthenticator? _bearerAuthenticator;

        public event EventHandler<IAuthCredentials> AuthCredentialsUpdated;

        public AlviVelRestClient(IRestClientSettings settings, ILogger logger, ITimeNow timeNow)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
        }

        public AlviVelRestClient(IAuthCredentials credentials, IRestClientSettings settings, ILogger logger, ITimeNow timeNow)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
            _credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
        }
    
        public void Initialise()
        {
            SetUpIdentityServer();
            // Order matters: the API setup passes _authHttpClient to a new BearerAuthenticator, so
            // the identity client must exist first.
            SetUpAlviVelRefitApi(_credentials);
        }

        public async Task<AuthResponse> SignIn(string username, string password)
        {
            if (username == null) throw new ArgumentNullException(nameof(username));
            if (password == null) throw new ArgumentNullException(nameof(password));
            
            if (_authHttpClient == null) { throw new Exception("AuthHttpClient is null, Initialise method has not been called"); }

            var passwordAuthenticator = new PasswordAuthenticator(_authHttpClient, _settings, new LegacyLoggerAdapter(_logger), _timeNow);
            // GetToken runs on a thread-pool thread and is awaited; a null result means the login
            // was refused and yields the CouldNotLogin error below.
            var authCredentialsFromServer = await Task.Run(() => passwordAuthenticator.GetToken(username, password));

            if (authCredentialsFromServer != null)
            {
                // Clearing the client forces SetUpAlviVelRefitApi to build a new one wired to the
                // new bearer credentials; otherwise the old client would be reused.
                _apiHttpClient = null;
                SetUpAlviVelRefitApi(authCredentialsFromServer);
                return AuthResponse.Success(authCredentialsFromServer);
            }
            return AuthResponse.Error(new [] { new AuthError { Code = AuthErrorCode.CouldNotLogin, Description = "Username and/or password is invalid" } });
        }

        public void SignOut()
        {
            // Clears credentials on whichever authenticator is current; API and Auth are not
            // rebuilt here.
            _bearerAuthenticator?.ResetCredentials();
        }
    
        private void HandleAuthCredentialsUpdated(object? sender, IAuthCredentials e)
        {
            AuthCredentialsUpdated?.Invoke(this, e);
        }

        private void SetUpAlviVelRefitApi(IAuthCredentials? credentials)
        {
            // An existing API client is reused, so new credentials only take effect when
            // _apiHttpClient has been cleared first, as SignIn does. The Refit proxy and API
            // wrapper below are rebuilt on every call either way.
            if (_apiHttpClient == null)
            {
                // Requires a non-empty refresh token; credentials with a null or empty one get a
                // plain client with no bearer handler.
                if (credentials is { RefreshToken: not null } && !string.IsNullOrEmpty(credentials.RefreshToken))
                {
                    // This replaces the authenticator made in SetUpIdentityServer, so SignOut then
                    // resets this one.
                    _bearerAuthenticator = new BearerAuthenticator(_authHttpClient!, credentials, _settings, new LegacyLoggerAdapter(_logger), _timeNow);
                    _bearerAuthenticator.AuthCredentialsUpdated += HandleAuthCredentialsUpdated;

                    var bearerHttpClientHandler = new BearerHttpClientHandler(_bearerAuthenticator.GetToken, new LegacyLoggerAdapter(_logger));
                    _apiHttpClient = BuildHttpClient(_settings.ApiServerBaseUrl, bearerHttpClientHandler);
                }
                else
                {
                    _apiHttpClient = BuildHttpClient(_settings.ApiServerBaseUrl);
                }
            }

            var refitSettings = new RefitSettings { UrlParameterFormatter = new SpecialistUrlParameterFormatter(), ContentSerializer = new NewtonsoftJsonContentSerializer() };
            _api = RestService.For<IAlviVelBaseApi>(_apiHttpClient, refitSettings);
            API = new AlviVelApi(_api, _logger, _timeNow);
        }

        private void SetUpIdentityServer()
        {
            if (_authHttpClient == null)
            {
                _authHttpClient = BuildHttpClient(_settings.IdentityServerBaseUrl);
                // Created here so that _bearerAuthenticator is set after Initialise even when no
                // credentials were passed to the constructor.
                _bearerAuthenticator = new BearerAuthenticator(_authHttpClient, new AuthCredentials(string.Empty, UtcTime.Undefined, string.Empty, Guid.Empty), _settings, new LegacyLoggerAdapter(_logger), _timeNow);
                _bearerAuthenticator.AuthCredentialsUpdated += HandleAuthCredentialsUpdated;
            }

            Auth = new AlviVelAuth(_authHttpClient, _logger);
        }
    
        /// <summary>
        /// Subclasses can override this to supply other clients; the same user agent, language and
        /// timeout settings apply to both the identity client and the API client.
        /// </summary>
        protected virtual HttpClient BuildHttpClient(string baseUrl, HttpMessageHandler? handler = null)
        {
            var httpClient = handler == null
                ? new HttpClient()
                : new HttpClient(handler);

            // new Uri throws for a base URL that is not absolute.
            httpClient.BaseAddress = new Uri(baseUrl);
            httpClient.DefaultRequestHeaders.Add("User-Agent", _settings.UserAgent);
            httpClient.DefaultRequestHeaders.Add("Accept-Language", _settings.AcceptLanguage);
            // For example, 30000 gives a 30-second timeout; HttpClient rejects zero or negative
            // values with ArgumentOutOfRangeException.
            httpClient.Timeout = TimeSpan.FromMilliseconds(_settings.TimeoutMilliseconds);
            return httpClient;
        }
    }
}
