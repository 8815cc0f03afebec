/*
 * Wraps the REST client for the server's auth, user, monitor, dog, breed, event and settings
 * endpoints, adding local argument checks, retries and a local-database cache. Each request method
 * picks a client through PrioritisedClient and runs its call inside Resilient (up to three
 * attempts with back-off) or Once (a single attempt, used for most HEAD checks). Raw responses are
 * turned into app models by the response handler. The cached getters read the local database first
 * and return it when offline. Otherwise they ask the server with a HEAD request whether anything
 * changed since the stored ServerModified time, and only then GET and write the result back. The
 * single REST client is built from configuration and the tokens held in application state, and
 * refreshed tokens flow back into that state through the client's AuthCredentialsUpdated event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Client.Rest.Legacy;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Client;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DataAccess.Extensions;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities.Constants;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Mobile.Utilities.ResultTypes;
using AlviVel.Mobile.Utilities.Utilities;
using VersionTracking = AlviVel.Mobile.Connections.Version.IVersionTracking;

namespace AlviVel.Mobile.Connections.API
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    using Monitor = AlviVel.Mobile.Models.Monitor;
    /// <summary>
    /// Keeps two pieces of mutable state: the current REST client and AuthErrors. Most public
    /// requests check their arguments before any network traffic, so bad input throws
    /// AlviVelApiServiceException without a call. Each overload without a priority forwards to its
    /// priority overload.
    /// </summary>
    public class AlviVelApiService : IAlviVelApiService
    {
        #region Constants

        /// <summary>
        /// Number of retries after the first attempt. Resilient loops retry = 0, 1, 2, so a request
        /// is tried at most three times.
        /// </summary>
        private const int RETRY_COUNT = 2;
        /// <summary>
        /// Linear back-off step: the wait before attempt n+1 is 900 * n ms. The second attempt
        /// therefore waits 900 ms and the third 1800 ms, 2700 ms of waiting in all when every
        /// attempt fails.
        /// </summary>
        private const int RETRY_TIME_MODIFIER_MS = 900;
        /// <summary>
        /// Priority used by every overload that takes none, except SaveEvent, which passes
        /// Critical.
        /// </summary>
        private const AlviVelApiServicePriority DEFAULT_SERVICE_PRIORITY = AlviVelApiServicePriority.Normal;

        #endregion

        #region Fields

        /// <summary>
        /// Takes each raw API response together with a success and a failure code and yields the
        /// mapped app model. It is created once in the constructor from the service's own logger,
        /// messenger and mapper.
        /// </summary>
        private readonly AlviVelApiServiceResponseHandler _responseHandler;

        /// <summary>
        /// Supplies the platform name that CreateApiClient lowercases into the User-Agent string.
        /// </summary>
        private readonly IDevicePlatformService _devicePlatformService;

        /// <summary>
        /// Maps app models to legacy DTOs before create and update calls; mapping back from DTOs
        /// happens inside the response handler.
        /// </summary>
        private readonly IMap _mapper;
        /// <summary>
        /// Not readonly because Clear replaces it with a freshly built client. PrioritisedClient
        /// hands out this one instance for both priorities.
        /// </summary>
        private IAlviVelRestClient _alvivelApiClient;
        private readonly ILogger _logger;
        /// <summary>
        /// Used here only to build the response handler.
        /// </summary>
        private readonly IMessenger _messenger;
        /// <summary>
        /// Local store for the cached getters: read first, then written with server data when the
        /// server copy changed.
        /// </summary>
        private readonly IAlviVelDatabase _database;
        /// <summary>
        /// When IsConnected is false, the cached getters return local data without making any
        /// request.
        /// </summary>
        private readonly IConnectivity _connectivity;
        /// <summary>
        /// Its current version string is appended to the User-Agent in CreateApiClient.
        /// </summary>
        private readonly VersionTracking _version;
        /// <summary>
        /// ApiBaseUrl and AuthBaseUrl are read each time the client is built; either being null
        /// makes the build throw.
        /// </summary>
        private readonly IConfig _config;
        /// <summary>
        /// Source of the OAuth tokens and auth id used to build the client, and the place where
        /// HandleAuthCredentialsUpdated stores refreshed tokens.
        /// </summary>
        private readonly IApplicationState _state;
        /// <summary>
        /// The current culture's name becomes the client's Accept-Language setting at build time.
        /// </summary>
        private readonly ICultureAccessor _cultureAccessor;
        /// <summary>
        /// Passed to the REST client, and used as the Epoch of monitors created from an IEEE
        /// address.
        /// </summary>
        private readonly ITimeNow _timeNow;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// All fields are assigned before LoadSettingsAndCreateRestClient runs, because building
        /// the client reads _config, _state, _cultureAccessor, _devicePlatformService, _version,
        /// _logger and _timeNow. A null API or auth URL in configuration makes construction throw
        /// AlviVelException.
        /// </summary>
        public AlviVelApiService(
            ILogger logger,
            IMessenger messenger,
            IApplicationState state,
            IConfig config,
            IAlviVelDatabase database,
            IConnectivity connectivity,
            VersionTracking version,
            ICultureAccessor cultureAccessor,
            ITimeNow timeNow,
            IMap mapper,
            IDevicePlatformService devicePlatformService)
        {
            _logger = logger;
            _messenger = messenger;
            _database = database;
            _connectivity = connectivity;
            _config = config;
            _state = state;
            _version = version;
            _cultureAccessor = cultureAccessor;
            _timeNow = timeNow;
            _mapper = mapper;
            // The handler shares the same logger, messenger and mapper instances as the service,
            // so its log entries and mappings match the service's own.
            _responseHandler = new AlviVelApiServiceResponseHandler(_logger, _messenger, _mapper);
            _devicePlatformService = devicePlatformService;

            // Must stay last: it needs every field above, including _devicePlatformService, which
            // is set on the line before.
            LoadSettingsAndCreateRestClient();
        }

        #endregion

        #region API Methods

        /// <summary>
        /// Rebuilds the REST client from the current configuration, culture and tokens in
        /// application state, replacing the previous instance. Every request made afterwards uses
        /// the new client.
        /// </summary>
        public void Clear()
        {
            // Re-reads _state, so tokens saved since construction are picked up.
            LoadSettingsAndCreateRestClient();
        }

        /// <summary>
        /// Create user account on AlviVel Server
        /// </summary>
        /// <param name="email">User's Email Address</param>
        /// <param name="password">User's Password</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<Guid> CreateUserAccount(string email, string password, AlviVelApiServicePriority priority) {
            // Checked before the request: an empty email, an email without "@", or an empty
            // password throws AlviVelApiServiceException without contacting the server.
            ValidateEmailAddress(email);
            ValidatePassword(password);

            // Stays Guid.Empty when the server reports failure, or when all three attempts end in
            // HTTP or cancellation errors.
            var result = Guid.Empty;
            // Every Resilient lambda in this class ends by throwing AlviVelResiliencyException.
            // Resilient catches it and breaks out of its retry loop, so a request that got any
            // answer, good or bad, is never repeated. Only HttpRequestException and
            // TaskCanceledException lead to another attempt.
            await Resilient(async () => {
                var res = await PrioritisedClient(priority)
                    .Auth
                    .Register(email, password);

                // On success the new account's AuthId from the returned credentials is the
                // method's result.
                if(res.IsSuccess) {
                    result = res.Credentials.AuthId;
                } else {
                    // A failed registration is not thrown: its errors replace AuthErrors and the
                    // method returns Guid.Empty, so callers read AuthErrors to learn why.
                    BuildAuthErrors(res, "Error creating user account");
                }

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Create user account via API");

            return result;
        }
        /// <summary>
        /// Forwards with Normal priority.
        /// </summary>
        public Task<Guid> CreateUserAccount(string email, string password) {
            return CreateUserAccount(email, password, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Same flow as CreateUserAccount, but calls SignIn on the client itself rather than on its
        /// Auth section. Returns null credentials when sign-in fails or no attempt gets an answer.
        /// </summary>
        public async Task<IAuthCredentials> SignIn(string email, string password, AlviVelApiServicePriority priority) {
            ValidateEmailAddress(email);
            ValidatePassword(password);

            IAuthCredentials result = null;
            await Resilient(async () => {
                var res = await PrioritisedClient(priority)
                    .SignIn(email, password);

                if(res.IsSuccess) {
                    // The whole credentials object from the response is handed to the caller.
                    result = res.Credentials;
                } else {
                    // A rejected sign-in fills AuthErrors, including a login-attempts-exceeded
                    // code, which BuildAuthErrors records without logging.
                    BuildAuthErrors(res, "Error signing in");
                }

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Sign in user via API");

            return result;
        }

        /// <summary>
        /// Sign in to the AlviVel Server 
        /// </summary>
        /// <param name="email">User's Email Address</param>
        /// <param name="password">User's Password</param>
        /// <returns>Task</returns>
        public Task<IAuthCredentials> SignIn(string email, string password) {
            // Forwards with Normal priority.
            return SignIn(email, password, DEFAULT_SERVICE_PRIORITY);
        }
        
        /// <summary>
        /// The auth id must be non-empty and the magic code exactly five characters before anything
        /// is sent. Returns true only when the server accepts the code; a rejection fills
        /// AuthErrors and returns false.
        /// </summary>
        public async Task<bool> VerifyUserAccount(Guid authId, string magicCode, AlviVelApiServicePriority priority) {
            ValidateAuthId(authId);
            ValidateMagicCode(magicCode);

            var result = false;
            await Resilient(async () => {
                var res = await PrioritisedClient(priority)
                              .Auth
                              .Verify(authId, magicCode);

                if(res.IsSuccess) {
                    // Success carries no payload here; true is the only result.
                    result = true;
                } else {
                    BuildAuthErrors(res, "Error verifying user account");
                }

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Verify user account via API");

            return result;
        }
        /// <summary>
        /// Forwards with Normal priority.
        /// </summary>
        public Task<bool> VerifyUserAccount(Guid authId, string magicCode) {
            return VerifyUserAccount(authId, magicCode, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Returns true only on a successful response. False covers an unsuccessful response and
        /// exhausted retries alike, with AuthErrors holding any server errors in the first case.
        /// </summary>
        public async Task<bool> IsUserVerified(Guid authId, AlviVelApiServicePriority priority) {
            ValidateAuthId(authId);

            var result = false;
            await Resilient(async () => {
                var res = await PrioritisedClient(priority)
                    .Auth
                    .IsUserVerified(authId);

                if(res.IsSuccess) {
                    result = true;
                } else {
                    BuildAuthErrors(res, "Error checking if user is verified");
                }

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Is user verified via API");

            return result;
        }
        public Task<bool> IsUserVerified(Guid authId) {
            // Forwards with Normal priority.
            return IsUserVerified(authId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Only the email format is checked locally; the result is true when the server reports
        /// success.
        /// </summary>
        public async Task<bool> ResetPassword(string email, AlviVelApiServicePriority priority) {
            ValidateEmailAddress(email);

            var result = false;
            await Resilient(async () => {
                var res = await PrioritisedClient(priority)
                    .Auth
                    .ResetPassword(email);

                if(res.IsSuccess) {
                    result = true;
                } else {
                    // A rejection leaves the result false and fills AuthErrors from the response.
                    BuildAuthErrors(res, "Error resetting user password");
                }

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Reset password via API");

            return result;
        }
        public Task<bool> ResetPassword(string email) {
            return ResetPassword(email, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Asks the server to reissue the verification code for authId. Returns false with
        /// AuthErrors filled on rejection.
        /// </summary>
        public async Task<bool> ResendVerifyCode(Guid authId, AlviVelApiServicePriority priority) {
            ValidateAuthId(authId);

            var result = false;
            await Resilient(async () => {
                var res = await PrioritisedClient(priority)
                    .Auth
                    .ReissueCode(authId);

                if(res.IsSuccess) {
                    result = true;
                } else {
                    BuildAuthErrors(res, "Error resending verify code");
                }

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Resending verify code via API");

            return result;
        }
        public Task<bool> ResendVerifyCode(Guid authId) {
            return ResendVerifyCode(authId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Resets AuthErrors to an empty list, not null, and signs the current client out. The same
        /// client instance stays in _alvivelApiClient afterwards.
        /// </summary>
        public void SignOut()
        {
            AuthErrors = new List<AuthError>();
            // The null-conditional call makes this a no-op when no client exists.
            _alvivelApiClient?.SignOut();
        }

        /// <summary>
        /// Copies the errors of a failed auth response into AuthErrors and logs them. When the
        /// response is null or has no errors, AuthErrors is left exactly as it was, which may still
        /// hold an earlier call's errors, or null if nothing has set it yet.
        /// </summary>
        private void BuildAuthErrors(AuthResponse res, string description)
        {
            if (res?.Errors == null || !res.Errors.Any())
                return;
            
            // A fresh list for each response with errors, so errors from different calls are never
            // mixed.
            AuthErrors = new List<AuthError>();
            foreach (var t in res.Errors) {
                // Null entries in the server's error list are skipped entirely.
                if (t == null)
                    continue;

                // Login-attempts-exceeded errors are still added to AuthErrors below, but are not
                // logged as warnings.
                if (t.Code != AuthErrorCode.UserLoginAttemptsExceeded)
                {
                    // IsNullOrWhiteSpace already covers the null and empty cases. Any blank
                    // description is replaced so each warning has text.
                    if (string.IsNullOrEmpty(description) || string.IsNullOrWhiteSpace(description)) {
                        description = "unknown identity error";
                    }

                    // Logged at Warn with the description, the error code and the server's
                    // description of that error.
                    _logger.Log(LogLevel.Warn, this, "Identity Errors", description, t.Code, t.Description);
                }
                
                AuthErrors.Add(t);
            }
        }

        /// <summary>
        /// Property containing a list of LegacyClient Auth Error objects primed by the AlviVel Api 
        /// service when this class handles an authentication response
        /// </summary>
        public IList<AuthError> AuthErrors { get; set; }

        /// <summary>
        /// Gets the remote representation of a AlviVel User Account tied to the authenticating user
        /// </summary>
        /// <returns>Task for async operation</returns>
        public async Task<User> GetUserRemote(Guid userId)
        {
            // Awaits the priority overload with Normal priority.
            return await GetUserRemote(userId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Gets the remote representation of a AlviVel User Account tied to the authenticating user
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task for async operation</returns>
        public async Task<User> GetUserRemote(Guid userId, AlviVelApiServicePriority priority)
        {
            // Always goes to the server: no connectivity check, no HEAD request and no database
            // write, unlike GetUser.
            ValidateUserId(userId);

            // Picked once outside the lambda, so all retries share the same client.
            var client = PrioritisedClient(priority);

            User remote = null;
            await Resilient(async () =>
            {
                var results = await client.API.GetUser(userId);

                // The handler maps the legacy DTO to the app User; its value, or null, is what the
                // method returns after the loop ends.
                remote = _responseHandler.Handle<Common.Legacy.DTO.User, User>(
                    results,
                    AlviVelException.ExternalCode.UserGetSuccess,
                    AlviVelException.ExternalCode.UserGetFailure
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET remote user account via API for {userId}");

            // Null when every attempt ended in an HTTP or cancellation error.
            return remote;
        }


        /// <summary>
        ///     Gets a user account using the AlviVel database service
        /// </summary>
        /// <param name="userId">Id of user</param>
        /// <returns>Task</returns>
        public Task<User> GetUser(Guid userId)
        {
            // Forwards with Normal priority.
            return GetUser(userId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Gets a user account using the AlviVel database service
        /// </summary>
        /// <param name="userId">Id of user</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<User> GetUser(Guid userId, AlviVelApiServicePriority priority)
        {
            // Cache-first read. Example: a stored user has ServerModified T and the device is
            // online. If the HEAD with T reports not modified, the stored user is returned without
            // a GET. If it reports modified, or the HEAD fails, a full GET follows and its result
            // is saved through InsertOrUpdateUser.
            ValidateUserId(userId);

            var client = PrioritisedClient(priority);

            // Read before the connectivity check so the offline path has something to return. Null
            // when the user was never stored.
            var local = await _database.UserRepository.GetUserById(userId);

            // Offline means no request at all, even when local is null.
            if (!_connectivity.IsConnected)
                return local;

            if (local != null) {
                // Starts true so that a failed HEAD, which Once swallows, falls through to a full
                // GET instead of trusting the stored copy.
                var isModified = true;
                // Once makes a single attempt with no retry. The HEAD sends local.ServerModified
                // so the server can compare it with its own timestamp.
                await Once(async (serverModified) => {
                    var res = await client.API.HeadUser(userId, serverModified);
                    isModified = res.IsModified;
                }, local.ServerModified, $"HEAD user via API for user: {userId}");

                // Only a successful HEAD answering "not modified" short-circuits here.
                if (!isModified)
                    return local;
            }

            User remote = null;
            await Resilient(async () =>
            {
                // Reached when there is no local copy, or when the HEAD reported a change or
                // failed.
                var results = await client.API.GetUser(userId);

                remote = _responseHandler.Handle<Common.Legacy.DTO.User, User>(
                    results, 
                    AlviVelException.ExternalCode.UserGetSuccess, 
                    AlviVelException.ExternalCode.UserGetFailure
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET user account via API for {userId}");

            // The repository's return value, not the server object, is returned, so callers see
            // the stored copy. When the GET produced nothing, the local copy (possibly null) is
            // returned instead.
            var result = remote != null ? 
                await _database.UserRepository.InsertOrUpdateUser(remote) : 
                local;

            return result;
        }


        /// <summary>
        ///  Creates or updates a user account on the AlviVel database service 
        /// </summary>
        /// <param name="user">User object</param>
        /// <returns>Task</returns>
        public Task<User> SaveOrUpdateUser(User user) {
            // Forwards with Normal priority.
            return SaveOrUpdateUser(user, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<User> SaveOrUpdateUser(User user, AlviVelApiServicePriority priority)
        {
            // A null user throws before any request; nothing else about the user is checked here.
            if (user == null)
                throw new AlviVelApiServiceException(
                    "User cannot be null", 
                    AlviVelException.ExternalCode.UserModelRequired
                );

            User result = null;
            await Resilient(async () =>
            {
                // Resolved inside the lambda, so each attempt reads the client field again; Clear
                // running between attempts would switch clients.
                var client = PrioritisedClient(priority);

                // Mapped inside the lambda, so each attempt maps the user afresh.
                var dto = _mapper.MapTo<Common.Legacy.DTO.User>(user);
                AlviVelApiResponse<Common.Legacy.DTO.User> response;
                // A user whose LastModified is null or UtcTime.Undefined is created. Any other
                // value leads to an update addressed by user.Id.
                if (user.LastModified == UtcTime.Undefined || user.LastModified == null)
                {
                    response = await client.API.CreateUser(dto);
                }
                else
                {
                    response = await client.API.UpdateUser(user.Id, dto);
                }

                // Returns the server's version of the user; nothing is written to the local
                // database here.
                result = _responseHandler.Handle<Common.Legacy.DTO.User, User>(
                    response,
                    AlviVelException.ExternalCode.UserUpdateSuccess,
                    AlviVelException.ExternalCode.UserUpdateFailure
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Save user via API for User: {user.Id}");

            return result;
        }

        /// <summary>
        /// Forwards to the address-based overload with Normal priority.
        /// </summary>
        public Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress)
        {
            return CreateMonitor(ieeeAddress, DEFAULT_SERVICE_PRIORITY);
        }
        
        /// <summary>
        ///  Creates a monitor on the AlviVel Server 
        /// </summary>
        /// <param name="ieeeAddress">Monitor's ieee address</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress, AlviVelApiServicePriority priority)
        {
            // Returned unchanged if every attempt ends in an HTTP or cancellation error, because
            // the lambda never assigns result in that case.
            var result = ResultOrDefault<Monitor>.Failure(ResultStatus.Success, string.Empty);

            // The monitor sent carries only the given address and the current UTC time as its
            // Epoch. The address is not validated.
            var monitor = new Monitor
            {
                IeeeAddress = ieeeAddress,
                Epoch = _timeNow.UtcNow
            };

            await Resilient(async () =>
            {
                // The client is looked up inside the lambda on each attempt.
                var client = PrioritisedClient(priority);

                var requestDto = _mapper.MapTo<Common.Legacy.DTO.Monitor>(monitor);
                // The same DTO instance is sent on every attempt.
                var serviceResult = await client.API.CreateMonitor(requestDto);

                // HandleWithDefault yields a ResultOrDefault rather than a bare model, and
                // replaces the initial value whenever a response arrives.
                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Monitor, Monitor>(
                    serviceResult,
                    AlviVelException.ExternalCode.MonitorCreateSuccess,
                    AlviVelException.ExternalCode.MonitorCreateFailure
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Create monitor via API for address {ieeeAddress}");

            return result;
        }

        /// <summary>
        ///  Creates a monitor on the AlviVel Server 
        /// </summary>
        /// <param name="monitor">Monitor</param>
        /// <returns>Task</returns>
        public Task<ResultOrDefault<Monitor>> CreateMonitor(Monitor monitor)
        {
            // Forwards with Normal priority.
            return CreateMonitor(monitor, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///  Creates a monitor on the AlviVel Server 
        /// </summary>
        /// <param name="monitor">Monitor</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<ResultOrDefault<Monitor>> CreateMonitor(Monitor monitor, AlviVelApiServicePriority priority)
        {
            // Same flow as the address overload, but sends the caller's monitor as given, with no
            // validation of it.
            var result = ResultOrDefault<Monitor>.Failure(ResultStatus.Success, string.Empty);

            await Resilient(async () =>
            {
                var client = PrioritisedClient(priority);
                var requestDto = _mapper.MapTo<Common.Legacy.DTO.Monitor>(monitor);
                var serviceResult = await client.API.CreateMonitor(requestDto);

                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Monitor, Monitor>(
                    serviceResult,
                    AlviVelException.ExternalCode.MonitorCreateSuccess,
                    AlviVelException.ExternalCode.MonitorCreateFailure
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Create monitor via API for address {monitor.IeeeAddress}");

            return result;
        }

        public Task<Monitor> GetMonitor(Guid userId, Guid monitorId)
        {
            // Forwards with Normal priority.
            return GetMonitor(userId, monitorId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Same cache-first flow as GetUser: local read, offline return, HEAD against
        /// ServerModified, then a retried GET whose result is saved with InsertOrUpdateMonitor.
        /// </summary>
        public async Task<Monitor> GetMonitor(Guid userId, Guid monitorId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            // Both ids must be non-empty; an empty one throws before the database is read.
            ValidateMonitorId(monitorId);

            var client = PrioritisedClient(priority);

            var local = await _database.MonitorRepository.GetMonitorById(monitorId);

            if (!_connectivity.IsConnected)
                return local;

            if (local != null) {
                var isModified = true;
                await Once(async (serverModified) => {
                    // The lambda reads local.ServerModified directly, which is the same value Once
                    // passes in as serverModified.
                    var res = await client.API.HeadMonitor(userId, monitorId, local.ServerModified);
                    isModified = res.IsModified;
                }, local.ServerModified, $"HEAD monitor via API for User: {userId} Monitor: {monitorId}");

                if (!isModified)
                    return local;
            }

            Monitor remote = null;
            await Resilient(async () =>
            {
                // Runs under Resilient, so up to three attempts, unlike the single HEAD above.
                var match = await client.API.GetMonitor(userId, monitorId);

                remote = _responseHandler.Handle<Common.Legacy.DTO.Monitor, Monitor>(
                    match,
                    AlviVelException.ExternalCode.MonitorGetSuccess,
                    AlviVelException.ExternalCode.MonitorGetFailure
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET monitor via API for User: {userId} Monitor: {monitorId}");

            // Falls back to local (possibly null) when the GET produced nothing.
            var result = remote != null ?
                await _database.MonitorRepository.InsertOrUpdateMonitor(remote) :
                local;

            return result;
        }
        
        public Task<List<Monitor>> GetMonitors(Guid userId)
        {
            // Forwards with Normal priority.
            return GetMonitors(userId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Cache-first read of the whole monitor list. The HEAD sends the newest ServerModified
        /// found among the stored monitors by FindLatestServerModifiedItem, so the server compares
        /// against the latest change the device holds.
        /// </summary>
        public async Task<List<Monitor>> GetMonitors(Guid userId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);

            var client = PrioritisedClient(priority);

            // Stays null if the GET produces nothing. Unlike the single-item getters, the method
            // then returns null rather than the local list.
            List<Monitor> result = null;

            // When offline, no network call is made and the local list is returned as is.
            var local = await _database.MonitorRepository.Get();

            if (!_connectivity.IsConnected)
                return local;

            // An empty or null local list skips the HEAD and goes straight to the GET.
            if (local?.Count > 0) {
                var isModified = true;
                var lastModified = local.FindLatestServerModifiedItem<Monitor>(true);
                await Once(async (serverModified) => {
                    var res = await client.API.HeadAllMonitors(userId, serverModified);
                    isModified = res.IsModified;
                }, lastModified, $"HEAD monitors via API for User: {userId}");

                if (!isModified)
                    return local;
            }

            await Resilient(async () =>
            {
                // The full list is fetched under Resilient, with up to three attempts.
                var match = await client.API.GetAllMonitors(userId);

                result = _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.Monitor>, List<Monitor>>(
                    match,
                    AlviVelException.ExternalCode.DogsGetSuccess,
                    AlviVelException.ExternalCode.DogsGetFailure
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET all Monitors via API for User: {userId}");

            // The server list is written with InsertMonitors(result, true), and the list the
            // repository returns becomes the result.
            if (result != null) {
                var dbResult = await _database.MonitorRepository.InsertMonitors(result, true);

                result = dbResult;
            }

            return result;
        }

        /// <summary>
        ///  Binds a Monitor to a Dog on the AlviVel Server 
        /// </summary>
        /// <param name="userId">User Id of the Monitor's owner</param>
        /// <param name="dog">Target Dog to add the Monitor to</param>
        /// <param name="monitor">Monitor to bind to the Dog</param>
        /// <returns>Task</returns>
        public Task<ResultOrDefault<Dog>> AttachMonitor(Guid userId, Dog dog, Monitor monitor) {
            // Forwards with Normal priority.
            return AttachMonitor(userId, dog, monitor, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///  Binds a Monitor to a Dog on the AlviVel Server 
        /// </summary>
        /// <param name="userId">User Id of the Monitor's owner</param>
        /// <param name="dog">Target Dog to add the Monitor to</param>
        /// <param name="monitor">Monitor to bind to the Dog</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<ResultOrDefault<Dog>> AttachMonitor(Guid userId, Dog dog, Monitor monitor, AlviVelApiServicePriority priority)
        {
            // Only the dog and monitor are checked: each must be non-null with a non-empty Id.
            // userId is passed through as given.
            ValidateDog(dog);
            ValidateMonitor(monitor);

            var client = PrioritisedClient(priority);

            // Returned unchanged if every attempt fails with an HTTP or cancellation error.
            var result = ResultOrDefault<Dog>.Failure(ResultStatus.Success);

            await Resilient(async () => {
                // The response carries a dog, which HandleWithDefault maps to the app Dog; the
                // local database is not updated.
                var attachResponse = await client.API.AttachMonitor(userId, dog.Id, monitor.Id);

                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Dog, Dog>(
                    attachResponse,
                    AlviVelException.ExternalCode.MonitorAttachSuccess,
                    AlviVelException.ExternalCode.MonitorAttachFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Attach Monitor {monitor.IeeeAddress} to Dog {dog.Name} via API");

            return result;
        }

        /// <summary>
        ///  Replaces a Monitor that is currently bound to a Dog on the AlviVel Server 
        /// </summary>
        /// <param name="userId">User Id of the Monitor's owner</param>
        /// <param name="dog">Target Dog to add the Monitor to</param>
        /// <param name="monitor">Replacement Monitor</param>
        /// <returns>Task</returns>
        public Task<ResultOrDefault<Dog>> ReplaceMonitor(Guid userId, Dog dog, Monitor monitor) {
            // Forwards with Normal priority.
            return ReplaceMonitor(userId, dog, monitor, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///  Replaces a Monitor that is currently bound to a Dog on the AlviVel Server 
        /// </summary>
        /// <param name="userId">User Id of the Monitor's owner</param>
        /// <param name="dog">Target Dog to add the Monitor to</param>
        /// <param name="monitor">Monitor to bind to the Dog</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<ResultOrDefault<Dog>> ReplaceMonitor(
            Guid userId,
            Dog dog,
            Monitor monitor,
            AlviVelApiServicePriority priority) {
            // Same shape as AttachMonitor, but calls the replace endpoint with the new monitor's
            // id. No local database write follows.
            ValidateDog(dog);
            ValidateMonitor(monitor);

            var client = PrioritisedClient(priority);

            var result = ResultOrDefault<Dog>.Failure(ResultStatus.Success);

            await Resilient(async () =>
            {
                var replaceResponse = await client.API.ReplaceMonitor(userId, dog.Id, monitor.Id);

                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Dog, Dog>(
                    replaceResponse,
                    AlviVelException.ExternalCode.MonitorReplaceSuccess,
                    AlviVelException.ExternalCode.MonitorReplaceFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Replace Monitor {monitor.IeeeAddress} on Dog {dog.Name} via API");

            return result;
        }

        /// <summary>
        ///  Removes a Monitor currently bound to a Dog on the AlviVel Server 
        /// </summary>
        /// <param name="userId">User Id of the Monitor's owner</param>
        /// <param name="dog">Target Dog that has the Monitor bound to it</param>
        /// <param name="monitor">Monitor to remove</param>
        /// <returns>Task</returns>
        public Task<ResultOrDefault<Dog>> RemoveMonitor(Guid userId, Dog dog, Monitor monitor) {
            // Forwards with Normal priority.
            return RemoveMonitor(userId, dog, monitor, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///  Removes a Monitor currently bound to a Dog on the AlviVel Server 
        /// </summary>
        /// <param name="userId">User Id of the Monitor's owner</param>
        /// <param name="dog">Target Dog that has the Monitor bound to it</param>
        /// <param name="monitor">Monitor to remove</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<ResultOrDefault<Dog>> RemoveMonitor(
            Guid userId,
            Dog dog,
            Monitor monitor,
            AlviVelApiServicePriority priority) {
            // Same checks and result handling as AttachMonitor, calling the remove endpoint. The
            // result is the server's dog from the response.
            ValidateDog(dog);
            ValidateMonitor(monitor);

            var client = PrioritisedClient(priority);

            var result = ResultOrDefault<Dog>.Failure(ResultStatus.Success);

            await Resilient(async () =>
            {
                var removeResponse = await client.API.RemoveMonitor(userId, dog.Id, monitor.Id);

                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Dog, Dog>(
                    removeResponse,
                    AlviVelException.ExternalCode.MonitorDetachSuccess,
                    AlviVelException.ExternalCode.MonitorDetachFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Remove/detach Monitor {monitor.IeeeAddress} from Dog {dog.Name} via API");

            return result;
        }

        /// <summary>
        /// Awaits the priority overload with Normal priority.
        /// </summary>
        public async Task<ResultOrDefault<Monitor>> UpdateMonitor(Monitor monitor) {
            return await UpdateMonitor(monitor, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<ResultOrDefault<Monitor>> UpdateMonitor(
            Monitor monitor,
            AlviVelApiServicePriority priority) {
            // The monitor must be non-null with a non-empty Id.
            ValidateMonitor(monitor);

            var client = PrioritisedClient(priority);

            var result = ResultOrDefault<Monitor>.Failure(ResultStatus.Success);
            // Mapped once before the loop, so every retry sends the same DTO instance.
            var monitorDto = _mapper.MapTo<Common.Legacy.DTO.Monitor>(monitor);
            await Resilient(async () =>
            {
                var replaceResponse = await client.API.UpdateMonitor(monitorDto);

                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Monitor, Monitor>(
                    replaceResponse,
                    AlviVelException.ExternalCode.MonitorUpdateSuccess,
                    AlviVelException.ExternalCode.MonitorUpdateFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Update Monitor {monitor.IeeeAddress} via API");

            return result;
        }

        /// <summary>
        ///     Gets a single dog
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <returns>Task</returns>
        public Task<Dog> GetDog(Guid userId, Guid dogId)
        {
            // Forwards with Normal priority.
            return GetDog(userId, dogId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Gets a single dog
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<Dog> GetDog(Guid userId, Guid dogId, AlviVelApiServicePriority priority)
        {
            // Same cache-first flow as GetUser and GetMonitor, storing a fetched dog with
            // InsertOrUpdateDog.
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);

            var local = await _database.DogRepository.GetDogById(dogId);

            if (!_connectivity.IsConnected)
                return local;

            if (local != null) {
                var isModified = true;
                await Once(async (serverModified) => {
                    // Uses the serverModified argument from Once, which is local.ServerModified.
                    var res = await client.API.HeadDog(userId, dogId, serverModified);
                    isModified = res.IsModified;
                }, local.ServerModified, $"HEAD dog via API for User: {userId} Dog: {dogId}");

                if (!isModified)
                    return local;
            }

            Dog remote = null;
            await Resilient(async () =>
            {
                var response = await client.API.GetDog(userId, dogId);

                remote = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(
                    response,
                    AlviVelException.ExternalCode.DogGetSuccess,
                    AlviVelException.ExternalCode.DogGetFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get dog via API for User: {userId} Dog: {dogId}");

            // Falls back to the stored dog, possibly null, when the GET yields nothing.
            var result = remote != null ?
                await _database.DogRepository.InsertOrUpdateDog(remote) :
                local;

            return result;
        }

        /// <summary>
        ///     Gets a set of dogs for a particular user using the AlviVel db service
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <returns>Task</returns>
        [Obsolete]
        public Task<List<Dog>> GetDogsObsolete(Guid userId) {
            // Forwards with Normal priority.
            return GetDogsObsolete(userId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Gets a set of dogs for a particular user using the AlviVel db service
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        [Obsolete]
        public async Task<List<Dog>> GetDogsObsolete(Guid userId, AlviVelApiServicePriority priority)
        {
            // Cache-first list read for dogs. When the stored list is empty, or the HEAD says
            // modified or fails, the list comes from GetDogs and is not written back to the
            // database.
            ValidateUserId(userId);

            var client = PrioritisedClient(priority);

            // Read with no user filter, before the connectivity check.
            var local = await _database.DogRepository.GetDogs();

            if (!_connectivity.IsConnected)
                return local;

            if (local?.Count > 0) {
                var isModified = true;
                // The newest ServerModified among the stored dogs is the timestamp the HEAD sends.
                var lastModified = local.FindLatestServerModifiedItem<Dog>(true);
                await Once(async (serverModified) => {
                    var res = await client.API.HeadAllDogs(userId, serverModified);
                    isModified = res.IsModified;
                }, lastModified, $"HEAD dogs via API for User: {userId}");

                if (!isModified)
                    return local;
            }

            // GetDogs already turns an AlviVelApiServiceException into a null result instead of
            // throwing.
            var remoteDogs = await GetDogs(userId, priority);

            // Example: the server returns an empty list while three dogs are stored, so the three
            // local dogs are returned. An empty or null server answer never replaces the local
            // list.
            var result = remoteDogs != null && remoteDogs.Count > 0 ? remoteDogs : local;

            return result;
        }

        /// <summary>
        ///     Grabs the dogs for the specified user based on their OAuth Identifier 
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <returns>Task</returns>
        public Task<List<Dog>> GetDogs(Guid userId) {
            // Forwards with Normal priority.
            return GetDogs(userId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Grabs the dogs for the specified user based on their OAuth Identifier 
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<List<Dog>> GetDogs(Guid userId, AlviVelApiServicePriority priority)
        {
            // Server-only read with no cache or connectivity check. Returns null when every
            // attempt fails, or when an AlviVelApiServiceException escapes the retry loop.
            ValidateUserId(userId);

            var client = PrioritisedClient(priority);

            List<Dog> remoteDogs = null;

            try {
                await Resilient(async () => {
                    var results = await client.API.GetAllDogs(userId);

                    remoteDogs = _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.Dog>, List<Dog>>(
                        results,
                        AlviVelException.ExternalCode.DogsGetSuccess,
                        AlviVelException.ExternalCode.DogsGetFailure
                    );

                    throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
                }, $"Get dogs via API for User: {userId}");
            }
            catch (AlviVelApiServiceException serviceEx)
            {
                // The catch sits outside Resilient. An AlviVelApiServiceException raised inside
                // the lambda is logged as an error and rethrown by Resilient's catch-all, then
                // logged again here at debug level and turned into a null result.
                _logger.Log(LogEntry.Debug(this, LogData.Create(serviceEx,
                    $"Get dogs via API for user: {userId} service exception.")));
            }
            return remoteDogs;
        }
        
        /// <summary>
        ///     Creates a dog on the AlviVel db service 
        /// </summary>
        /// <param name="userId">Owner's unique identifier</param>
        /// <param name="dog">Dog</param>
        /// <returns>Task</returns>
        public Task<Dog> SaveDog(Guid userId, Dog dog) {
            // Forwards with Normal priority.
            return SaveDog(userId, dog, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Creates a dog on the AlviVel db service 
        /// </summary>
        /// <param name="userId">Owner's unique identifier</param>
        /// <param name="dog">Dog</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<Dog> SaveDog(Guid userId, Dog dog, AlviVelApiServicePriority priority)
        {
            // userId and the dog, including its Id, are checked before any request.
            ValidateUserId(userId);
            ValidateDog(dog);

            var client = PrioritisedClient(priority);

            Dog result = null;

            await Resilient(async () =>
            {
                var dto = _mapper.MapTo<Common.Legacy.DTO.Dog>(dog);
                AlviVelApiResponse<Common.Legacy.DTO.Dog> response;
                // A dog whose LastModified is UtcTime.Undefined is created under userId. Otherwise
                // it is updated, addressed by the mapped DTO's Id.
                if (dog.LastModified == UtcTime.Undefined)
                {
                    response = await client.API.CreateDog(userId, dto);
                }
                else
                {
                    response = await client.API.UpdateDog(userId, dto.Id, dto);
                }

                // The server copy is returned; the local database is not updated here.
                result = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(
                    response,
                    AlviVelException.ExternalCode.DogCreateSuccess,
                    AlviVelException.ExternalCode.DogCreateFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Save dog {dog.Name} via API for User: {userId}");

            return result;
        }

        /// <summary>
        ///     Removes a dog on the AlviVel db service 
        /// </summary>
        /// <param name="userId">Owner's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <returns>Task</returns>
        public Task<Dog> RemoveDog(Guid userId, Guid dogId) {
            // Forwards with Normal priority.
            return RemoveDog(userId, dogId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Removes a dog on the AlviVel db service 
        /// </summary>
        /// <param name="userId">Owner's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<Dog> RemoveDog(Guid userId, Guid dogId, AlviVelApiServicePriority priority)
        {
            // Returns the dog carried by the delete response, mapped through the handler. Local
            // storage is left untouched.
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);

            Dog result = null;
            await Resilient(async () =>
            {
                var response = await client.API.DeleteDog(userId, dogId);

                result = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(
                    response,
                    AlviVelException.ExternalCode.DogDeleteSuccess,
                    AlviVelException.ExternalCode.DogDeleteFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Remove dog via API for User: {userId} Dog: {dogId}");

            return result;
        }

        /// <summary>
        ///     Shares a dog's ownership 
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="emailAddress">Email Address of friend to share ownership with</param>
        /// <returns>Task</returns>
        public Task<Dog> ShareDogOwnership(Guid userId, Guid dogId, string emailAddress) {
            // Forwards with Normal priority.
            return ShareDogOwnership(userId, dogId, emailAddress, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Shares a dog's ownership 
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="emailAddress">Email Address of friend to share ownership with</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<Dog> ShareDogOwnership(Guid userId, Guid dogId, string emailAddress, AlviVelApiServicePriority priority)
        {
            // emailAddress is not passed through ValidateEmailAddress; it is wrapped in a
            // LegacyEmail as given.
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);

            Dog result = null;

            await Resilient(async () =>
            {
                var response = await client.API.ShareDog(userId, dogId, new Common.Legacy.DTO.LegacyEmail(emailAddress));

                // The response carries the dog after sharing, mapped to the app Dog.
                result = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(
                    response,
                    AlviVelException.ExternalCode.DogShareOwnerSuccess,
                    AlviVelException.ExternalCode.DogShareOwnerFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Share dog ownership via API for User: {userId} Dog: {dogId} Email: {emailAddress}");

            return result;
        }

        /// <summary>
        ///     Gets list of co-owners for a dog
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <returns>Task</returns>
        public Task<List<string>> GetDogOwners(Guid userId, Guid dogId) {
            // Forwards with Normal priority.
            return GetDogOwners(userId, dogId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Gets list of co-owners for a dog
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<List<string>> GetDogOwners(Guid userId, Guid dogId, AlviVelApiServicePriority priority)
        {
            // Returns the server's list of strings unchanged in type, since the handler maps
            // List<string> to List<string>. Null when no attempt gets an answer.
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);

            List<string> result = null;

            await Resilient(async () =>
            {
                var response = await client.API.GetCoOwners(userId, dogId);

                result = _responseHandler.Handle<List<string>, List<string>>(
                    response,
                    AlviVelException.ExternalCode.DogGetOwnersSuccess,
                    AlviVelException.ExternalCode.DogGetOwnersFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get dog co-owners via API for User: {userId} Dog: {dogId}");

            return result;
        }

        /// <summary>
        ///     Downloads a dog's profile photo  
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="photoId">Profile Photo's unique identifier</param>
        /// <returns>Task</returns>
        public Task<Stream> GetDogPhoto(Guid userId, Guid dogId, Guid photoId) {
            // Forwards with Normal priority.
            return GetDogPhoto(userId, dogId, photoId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Downloads a dog's profile photo  
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="photoId">Profile Photo's unique identifier</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<Stream> GetDogPhoto(Guid userId, Guid dogId, Guid photoId, AlviVelApiServicePriority priority)
        {
            // The order of checks decides which error a caller sees when several ids are empty:
            // userId first, then the photo id, then the dog id.
            ValidateUserId(userId);
            ValidatePhotoId(photoId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);

            Stream result = null;

            await Resilient(async () =>
            {
                var response = await client.API.GetDogPhoto(userId, dogId, photoId);

                // The stream goes straight to the caller; this class neither reads nor disposes
                // it.
                result = _responseHandler.Handle<Stream, Stream>(
                    response,
                    AlviVelException.ExternalCode.DogCreateSuccess,
                    AlviVelException.ExternalCode.DogCreateFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get dog profile photo via API for User: {userId} Dog: {dogId} PhotoId: {photoId}");

            return result;
        }

        /// <summary>
        ///     Uploads a dog's profile photo  
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="imageStream">Image stream containing JPG or PNG image</param>
        /// <returns>Task</returns>
        public Task<Dog> UploadDogPhoto(Guid userId, Guid dogId, Stream imageStream) {
            // Forwards with Normal priority.
            return UploadDogPhoto(userId, dogId, imageStream, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Uploads a dog's profile photo  
        /// </summary>
        /// <param name="userId">User's unique identifier</param>
        /// <param name="dogId">Dog's unique identifier</param>
        /// <param name="imageStream">Image stream containing JPG or PNG image</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<Dog> UploadDogPhoto(Guid userId, Guid dogId, Stream imageStream, AlviVelApiServicePriority priority)
        {
            // imageStream is not checked, and the same stream object is handed to every attempt.
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);

            Dog result = null;

            await Resilient(async () =>
            {
                var response = await client.API.UploadDogPhoto(userId, dogId, imageStream);

                // The response carries the updated dog, mapped to the app Dog; nothing is stored
                // locally.
                result = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(
                    response,
                    AlviVelException.ExternalCode.DogUploadPhotoSuccess,
                    AlviVelException.ExternalCode.DogUploadPhotoFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Upload dog profile photo for dog {dogId} via API for User: {userId}");

            return result;
        }
        
        public Task<IList<DogBreed>> GetBreeds(IList<DogBreed> breeds) {
            // Forwards with Normal priority.
            return GetBreeds(breeds, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Checks a caller-held breed list against the server without touching the database or the
        /// connectivity flag. Returns null when the HEAD says nothing changed, so null here means
        /// the caller's list is current. Otherwise it returns the fetched list, or the caller's
        /// list when the GET produced nothing.
        /// </summary>
        public async Task<IList<DogBreed>> GetBreeds(IList<DogBreed> breeds, AlviVelApiServicePriority priority) {
            var client = PrioritisedClient(priority);

            // A null or empty list skips the HEAD and always fetches.
            if (breeds?.Count > 0) {
                var isModified = true;
                // The newest ServerModified in the caller's list is the timestamp sent in the
                // HEAD.
                var serverModified = breeds.FindLatestServerModifiedItem(true);
                await Once(async (modified) => {
                    var headResp = await client.API.HeadAllDogBreeds(modified);

                    isModified = headResp.IsModified;
                }, serverModified, "HEAD dog breeds via API");

                // Null, not the caller's list, signals "unchanged".
                if (!isModified)
                    return null;
            }

            IList<DogBreed> remote = null;
            await Resilient(async () => {
                var result = await client.API.GetAllDogBreeds();

                remote = _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.DogBreed>, List<DogBreed>>(
                    result,
                    AlviVelException.ExternalCode.DogBreedsGetSuccess,
                    AlviVelException.ExternalCode.DogBreedsGetFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET dog breeds via API");

            // When no attempt gets an answer, the caller's own list comes back, including a null
            // one.
            return remote ?? breeds;
        }

        public Task<List<DogBreed>> GetBreeds() {
            // Forwards with Normal priority.
            return GetBreeds(DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Cache-first read of breeds from DogBreedRepository. When the server has newer data, the
        /// database is refreshed through DropAndInsertBreeds.
        /// </summary>
        public async Task<List<DogBreed>> GetBreeds(AlviVelApiServicePriority priority) {
            var client = PrioritisedClient(priority);

            List<DogBreed> local = await _database.DogBreedRepository.Get();

            // Offline returns the stored breeds without any request.
            if (!_connectivity.IsConnected)
                return local;

            if (local?.Count > 0) {
                var isModified = true;
                // Unlike the other getters, this HEAD runs under Resilient, so it gets up to three
                // attempts with back-off instead of Once's single try. A HEAD that fails every
                // attempt leaves isModified true and leads to a GET.
                await Resilient(async () => {
                    // Sends the ServerModified of the first stored breed, not the newest across
                    // the list as the list-based overload does.
                    var headResp = await client.API.HeadAllDogBreeds(local[0].ServerModified);

                    isModified = headResp.IsModified;

                    throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
                }, $"HEAD dog breeds via API");

                if (!isModified)
                    return local;
            }

            List<DogBreed> remote = null;
            await Resilient(async () => {
                var response = await client.API.GetAllDogBreeds();

                remote = _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.DogBreed>, List<DogBreed>>(
                    response,
                    AlviVelException.ExternalCode.DogBreedsGetSuccess,
                    AlviVelException.ExternalCode.DogBreedsGetFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET dog breeds via API");

            // The repository's result is returned, so callers see what was stored; local is the
            // fallback when the GET yields nothing.
            var result = remote != null ? 
                await _database.DogBreedRepository.DropAndInsertBreeds(remote) : 
                local;

            return result;
        }

        /// <summary>
        ///     Saves a AlviVel UT Event
        /// </summary>
        /// <remarks>
        /// Automatically uses highest service call priority
        /// </remarks>
        /// <param name="utEvent">AlviVelUTEvent</param>
        /// <returns>Task</returns>
        public Task<UserTraceEvent> SaveEvent(UserTraceEvent utEvent) {
            // Critical maps to the same client as Normal in PrioritisedClient.
            return SaveEvent(utEvent, AlviVelApiServicePriority.Critical);
        }

        /// <summary>
        ///     Saves a AlviVel UT Event
        /// </summary>
        /// <param name="utEvent">AlviVelUTEvent</param>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<UserTraceEvent> SaveEvent(UserTraceEvent utEvent, AlviVelApiServicePriority priority)
        {
            // Only the event's UserId is checked, and it must be non-empty.
            ValidateUserId(utEvent.UserId);

            var client = PrioritisedClient(priority);

            UserTraceEvent result = null;
            await Resilient(async () =>
            {
                // Mapped inside the lambda, so each attempt maps the event afresh.
                var dto = _mapper.MapTo<Common.Legacy.DTO.UserTraceEvent>(utEvent);
                var response = await client.API.CreateUserEvent(dto);

                result = _responseHandler.Handle<Common.Legacy.DTO.UserTraceEvent, UserTraceEvent>(
                    response,
                    AlviVelException.ExternalCode.EventCreateSuccess,
                    AlviVelException.ExternalCode.EventCreateSuccess
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Save event {utEvent?.Type} at {utEvent?.Timestamp} via API for User: {utEvent?.UserId} (Dog: {utEvent?.DogId}");

            return result;
        }

        /// <summary>
        ///     Initiates the load of the settings on the AlviVelApiServer 
        /// </summary>
        /// <returns>Task</returns>
        public Task<AlviVel.Common.Legacy.Client.API.Settings> GetSettings() {
            // Forwards with Normal priority.
            return GetSettings(DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        ///     Initiates the load of the settings on the AlviVelApiServer 
        /// </summary>
        /// <param name="priority">Service Call priority</param>
        /// <returns>Task</returns>
        public async Task<AlviVel.Common.Legacy.Client.API.Settings> GetSettings(AlviVelApiServicePriority priority)
        {
            // No validation, cache or connectivity check. HandleForSettings returns the settings
            // object directly, and the result is null when no attempt gets an answer.
            var client = PrioritisedClient(priority);

            AlviVel.Common.Legacy.Client.API.Settings result = null;

            await Resilient(async () =>
            {
                var response = await client.API.GetSettings();

                result = _responseHandler.HandleForSettings(
                    response,
                    AlviVelException.ExternalCode.SettingsLoadSuccess,
                    AlviVelException.ExternalCode.SettingsLoadFailure
                );

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Load Settings via API");

            return result;
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Throws with the given code and message when photoId is Guid.Empty.
        /// </summary>
        private void ValidatePhotoId(Guid photoId)
        {
            ValidateGuid(photoId,
                AlviVelException.ExternalCode.DogValidationMalformedPhotoEmail,
                "photoId cannot be empty");
        }

        /// <summary>
        /// Same empty-Guid check for auth ids, with its own code and message.
        /// </summary>
        private void ValidateAuthId(Guid authId) {
            ValidateGuid(authId,
                AlviVelException.ExternalCode.AuthValidationMalformedOAuthEmail,
                "authId cannot be empty");
        }

        private void ValidateUserId(Guid userId)
        {
            ValidateGuid(userId, 
                AlviVelException.ExternalCode.UserValidationMalformedEmail, 
                "userId cannot be empty");
        }

        private void ValidateDogId(Guid dogId)
        {
            ValidateGuid(dogId, 
                AlviVelException.ExternalCode.DogValidationMalformedOwnerEmail,
                "dogId cannot be empty");
        }

        private void ValidateMonitorId(Guid monitorId)
        {
            ValidateGuid(monitorId, 
                AlviVelException.ExternalCode.MonitorValidationMalformedIeeeAddress,
                "monitorId cannot be empty");
        }

        /// <summary>
        /// Shared check behind the id validators: only Guid.Empty fails, and any other value
        /// passes. The exception carries the caller's message and external code.
        /// </summary>
        private void ValidateGuid(Guid guid, AlviVelException.ExternalCode code, string message)
        {
            if (guid == Guid.Empty)
                throw new AlviVelApiServiceException(message, code);
        }

        /// <summary>
        /// The null check comes first, so a null monitor reports MonitorModelRequired rather than
        /// an id error.
        /// </summary>
        private void ValidateMonitor(Monitor monitor)
        {
            if (monitor == null)
                throw new AlviVelApiServiceException(
                    "Monitor cannot be null", 
                    AlviVelException.ExternalCode.MonitorModelRequired);

            ValidateMonitorId(monitor.Id);
        }

        /// <summary>
        /// The null check comes first, so a null dog reports DogModelRequired rather than an id
        /// error.
        /// </summary>
        private void ValidateDog(Dog dog)
        {
            if (dog == null)
                throw new AlviVelApiServiceException(
                    "Dog cannot be null", 
                    AlviVelException.ExternalCode.DogModelRequired);

            ValidateDogId(dog.Id);
        }

        /// <summary>
        /// Only null and "" fail; a password made of spaces passes.
        /// </summary>
        private void ValidatePassword(string password)
        {
            if (string.IsNullOrEmpty(password))
                throw new AlviVelApiServiceException(
                    "Password cannot be empty", 
                    AlviVelException.ExternalCode.UserValidationMalformedEmail);
        }
        /// <summary>
        /// Exactly five characters are required: "12345" passes, while "1234" and "123456" throw.
        /// The characters themselves are not checked.
        /// </summary>
        private void ValidateMagicCode(string magicCode)
        {
            if (string.IsNullOrEmpty(magicCode) || magicCode.Length != 5)
                throw new AlviVelApiServiceException(
                    "Magic Code is empty or not in the correct format", 
                    AlviVelException.ExternalCode.AuthValidationMalformedMagicCode);
        }

        /// <summary>
        /// A light format check: "a@b" and even "@" pass, while "ab.com" and null throw.
        /// </summary>
        private void ValidateEmailAddress(string emailAddress)
        {
            if (string.IsNullOrEmpty(emailAddress) || !emailAddress.Contains("@"))
                throw new AlviVelApiServiceException(
                    "Email address is empty or not in the correct format", 
                    AlviVelException.ExternalCode.AuthValidationMalformedEmail);
        }

        /// <summary>
        ///     Resilient API call caller
        /// </summary>
        /// <remarks>
        ///     Attempts to retry an unsuccessful request a fixed number of times
        /// </remarks>
        /// <param name="callback">Async callback performing the API call</param>
        /// <param name="operationDescription">User-friendly description of operation taking place for Logs</param>
        /// <param name="graceful">Whether to enable graceful back-off support</param>
        /// <returns>Task</returns>
        private async Task Resilient(Func<Task> callback, string operationDescription, bool graceful = true)
        {
            // A null callback means no attempt is made and the method simply returns.
            if (callback == null)
                return;

            // graceful defaults to true and no call in this class passes false, so back-off is
            // always on.
            if (graceful)
                _logger.Log(LogLevel.Debug, this, $"'{operationDescription}' with Resiliency ({RETRY_COUNT} retries and graceful back-off {RETRY_TIME_MODIFIER_MS})");
            else
                _logger.Log(LogLevel.Debug, this, $"'{operationDescription}' with Resiliency ({RETRY_COUNT} retries ONLY)");

            // Three iterations (retry 0, 1, 2). The loop ends early only through
            // AlviVelResiliencyException or a rethrown unexpected exception. When all three
            // attempts hit HTTP or cancellation errors, the method returns normally and the caller
            // keeps its initial result.
            for (var retry = 0; retry <= RETRY_COUNT; retry++) {
                // Logs "Attempt 1" to "Attempt 3" at debug level.
                _logger.Log(LogLevel.Debug, this, $"Attempt {retry + 1}");

                // No wait before the first attempt. The waits before the second and third are 900
                // ms and 1800 ms.
                if (retry > 0 && graceful)
                    await Task.Delay(RETRY_TIME_MODIFIER_MS * retry);

                try {
                    await callback();
                } catch (AlviVelResiliencyException) {
                    // The completion signal each lambda throws; breaking here ends the loop
                    // without logging an error.
                    break;
                } catch (HttpRequestException hex) {
                    // Transport failure: logged at debug level, then the loop continues with the
                    // next attempt.
                    _logger.Log(LogEntry.Debug(this, LogData.Create(hex,
                        $"HTTP request exception during '{operationDescription}'.")));
                } catch (TaskCanceledException tcx) {
                    // Cancelled tasks are logged and retried just like transport failures.
                    _logger.Log(LogEntry.Debug(this, LogData.Create(tcx,
                        $"Task Cancelled request exception during '{operationDescription}'.")));
                } catch (Exception ex) {
                    _logger.Log(LogEntry.Error(this, LogData.Create(ex,
                        $"Unexpected exception during '{operationDescription}'.")));

                    // Any other exception thrown inside the lambda is logged as an error and
                    // rethrown to the public method's caller, with no further attempts.
                    throw;
                }
            }
        }

        /// <summary>
        ///     One-off API call instead of a resiliency call
        /// </summary>
        /// <param name="callback">Async callback performing the API call</param>
        /// <param name="serverModified">Last time the model was modified on the server (if applicable)</param>
        /// <param name="operationDescription">User-friendly description of operation taking place for Logs</param>
        /// <returns>Task</returns>
        private async Task Once(Func<UtcTime, Task> callback, UtcTime serverModified, string operationDescription)
        {
            // Single-attempt runner used for most HEAD checks. Swallowing HTTP, cancellation and
            // completion exceptions leaves the caller's isModified at true, which forces a full
            // GET. Only unexpected exceptions propagate.
            if (callback == null)
                return;

            try {
                // serverModified is passed straight through to the lambda.
                await callback(serverModified);
            } catch (AlviVelResiliencyException) {
                // None of the HEAD lambdas passed to Once throw this signal, but it is logged and
                // swallowed all the same.
                _logger.Log(LogLevel.Debug, this, $"Resiliency for request '{operationDescription}' cancelled");
            } catch (HttpRequestException hex) {
                _logger.Log(LogEntry.Debug(this, LogData.Create(hex,
                    $"HTTP request exception during '{operationDescription}'.")));
            } catch (TaskCanceledException tcx) {
                _logger.Log(LogEntry.Debug(this, LogData.Create(tcx,
                    $"Task Cancelled request exception during '{operationDescription}'.")));
            } catch (Exception ex) {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex,
                    $"Unexpected exception during '{operationDescription}'.")));

                // Logged as an error and rethrown, so an unexpected HEAD failure aborts the
                // calling getter before its GET.
                throw;
            }
        }


        /// <summary>
        /// Maps a priority to a client. Normal and Critical both yield the single
        /// _alvivelApiClient, and any other value yields null.
        /// </summary>
        private IAlviVelRestClient PrioritisedClient(AlviVelApiServicePriority priority) {
            IAlviVelRestClient selectedClient = null;

            switch (priority) {
                case AlviVelApiServicePriority.Normal:
                case AlviVelApiServicePriority.Critical:
                    selectedClient = _alvivelApiClient;
                    break;
            }

            return selectedClient;
        }

        #region Legacy Client Configuration Handling

        private void LoadSettingsAndCreateRestClient()
        {
            // Built fresh on every call from configuration and the current culture; a null
            // ApiBaseUrl or AuthBaseUrl throws AlviVelException from the constructor or Clear.
            // TimeoutMilliseconds of 30000 is 30 seconds.
            var settings = new RestClientSettings
            {
                ApiServerBaseUrl = _config.ApiBaseUrl ?? throw new AlviVelException("API URL cannot be null when creating Rest Client(s)", AlviVelException.ExternalCode.ApplicationConfigApiUrlRequired),
                IdentityServerBaseUrl = _config.AuthBaseUrl ?? throw new AlviVelException("Auth URL cannot be null when creating Rest Client(s)", AlviVelException.ExternalCode.ApplicationConfigApiUrlRequired),
                ClientId = "AlviVelApp",
                Scope = "AlviVelApi offline_access", // Only for API but remains logged in for 30 days
                UserAgent = "alvivel-mobile",
                AcceptLanguage = _cultureAccessor.GetCurrentCulture().Name,
                TimeoutMilliseconds = 30000
            };

            // Tokens come from application state, so a rebuilt client starts with the latest
            // stored tokens. A missing refresh token becomes an empty string, while the access
            // token, expiry and auth id pass through as stored.
            var credentials = new AuthCredentials(
                _state.OAuthAccessToken,
                _state.OAuthAccessTokenExpiry,
                _state.OAuthRefreshToken ?? string.Empty,
                _state.AuthId
            );

            // Goes through the virtual factory, which a subclass can override to supply its own
            // client.
            _alvivelApiClient = CreateApiClient(credentials, settings);
        }

        /// <summary>
        /// Appends a suffix to settings.UserAgent each time it runs, so each call needs a fresh
        /// settings object; LoadSettingsAndCreateRestClient provides one per build.
        /// </summary>
        protected virtual IAlviVelRestClient CreateApiClient(AuthCredentials credentials, RestClientSettings settings)
        {
            // Appends the platform and app version to the base agent. For example,
            // "alvivel-mobile" becomes "alvivel-mobile-android-<version>" when the platform name
            // is "Android".
            settings.UserAgent = settings.UserAgent + "-" + _devicePlatformService.GetCurrentPlatform().ToLower() + "-" + _version.GetCurrentVersion();

            // The concrete client receives the same logger and clock as the service.
            var client = new AlviVel.Common.Client.Rest.Legacy.AlviVelRestClient(credentials, settings, _logger, _timeNow);
            // Initialise runs before the credentials handler is attached and before the client is
            // returned.
            client.Initialise();
            // Keeps application state in step with tokens the client refreshes on its own.
            client.AuthCredentialsUpdated += HandleAuthCredentialsUpdated;

            return client;
        }

        /// <summary>
        /// Writes the refreshed access token, its UTC expiry and the refresh token into application
        /// state; AuthId is not touched. Clear, or a new service instance, reads these values when
        /// it builds the next client.
        /// </summary>
        private void HandleAuthCredentialsUpdated(object sender, IAuthCredentials credentials)
        {
            _state.OAuthAccessToken = credentials.AccessToken;
            _state.OAuthAccessTokenExpiry = credentials.AccessTokenExpiryUtc;
            _state.OAuthRefreshToken = credentials.RefreshToken;
        }

        #endregion

        #endregion
    }
}
