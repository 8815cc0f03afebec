/*
 * Gives the app one gateway to the remote API for accounts, monitors, dogs, breeds, activity and
 * step data, settings and trace events. Public operations mostly check their ids first, fetch the
 * shared REST client through PrioritisedClient, and then run the request inside Resilient (up to
 * three tries) or Once (one try). The callbacks write their outcome into captured locals that the
 * method returns afterwards. User, monitor, dog and breed reads check the local database, send a
 * HEAD with the cached ServerModified time, and only GET and store when the server reports a
 * change; activity and step reads go straight to the server and never touch the database. The
 * client is built from config and the token state in _state, and refreshed tokens flow back into
 * that state through the AuthCredentialsUpdated handler.
 */
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Legacy;
using AlviVel.Common.Legacy.Client;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.ResultTypes;
using AlviVel.Mobile.Services.Config;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.Version;
using Xamarin.Forms;
using Dog = AlviVel.Mobile.Models.Dog;
using System;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.Extensions;

namespace AlviVel.Mobile.Services.API
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    using Settings = AlviVel.Common.Legacy.Client.API.Settings;
    using Device = Xamarin.Forms.Device;
    /// <summary>
    /// Wraps the REST client. Most calls validate ids up front and throw
    /// AlviVelApiServiceException. Network work goes through Resilient or Once, and most failures
    /// come back as null, false, empty or a failure result rather than an exception.
    /// </summary>
    public class AlviVelApiService : IAlviVelApiService
    {
        /// <summary>
        /// Resilient loops retry = 0 up to and including RETRY_COUNT, so the value 2 gives three
        /// attempts in total, numbered 1, 2 and 3 in the debug log.
        /// </summary>
        private const int RETRY_COUNT = 2;
        /// <summary>
        /// Base of a linear back-off: before attempt n+1 Resilient waits 900 * n ms. That is 900 ms
        /// before the second attempt and 1800 ms before the third, so at most 2700 ms of waiting is
        /// added to the request time.
        /// </summary>
        private const int RETRY_TIME_MODIFIER_MS = 900;
        /// <summary>
        /// Used by the overloads that take no priority, with two exceptions: SaveEvent defaults to
        /// Background, and GetStepBlocksByTimestamp always uses Foreground.
        /// </summary>
        private const AlviVelApiServicePriority DEFAULT_SERVICE_PRIORITY = AlviVelApiServicePriority.Foreground;

        /// <summary>
        /// Turns API responses into model objects or ResultOrDefault failures. It is built once in
        /// the constructor from the same logger, messenger and mapper this service holds, and it
        /// never receives the REST client.
        /// </summary>
        private AlviVelApiServiceResponseHandler _responseHandler;

        private readonly IMap _mapper;
        /// <summary>
        /// The one REST client that both priorities share. It is not readonly because
        /// LoadSettingsAndCreateRestClient replaces it on every Clear.
        /// </summary>
        private IAlviVelRestClient _alvivelApiClient;

        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly IAlviVelDatabase _database;
        private readonly IConnectivity _connectivity;
        private readonly IVersionTracking _version;
        private readonly IConfig _config;
        private readonly IApplicationState _state;
        private readonly ICultureAccessor _cultureAccessor;
        private readonly ITimeNow _timeNow;

        /// <summary>
        /// Fields are assigned before the client is built because that build reads several of them.
        /// The constructor therefore fails if config has no API or auth base URL.
        /// </summary>
        public AlviVelApiService(ILogger logger, IMessenger messenger, IApplicationState state, IConfig config, IAlviVelDatabase database, IConnectivity connectivity, 
            IVersionTracking version, ICultureAccessor cultureAccessor, ITimeNow timeNow, IMap mapper)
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

            // Needs _logger, _messenger and _mapper to be set already. It takes nothing from the
            // REST client, so its order relative to client creation does not matter.
            _responseHandler = new AlviVelApiServiceResponseHandler(_logger, _messenger, _mapper);

            // Must stay after every field assignment: it reads _config, _state and
            // _cultureAccessor, and CreateApiClient reads _version, _logger and _timeNow.
            // CreateApiClient is virtual, so an override runs here, before any derived constructor
            // body.
            LoadSettingsAndCreateRestClient();
        }

        public void Clear()
        {
            // Rebuilds the client from the current config, culture and token state. Tokens written
            // to _state since the last build are picked up, and the Accept-Language is taken again
            // from the current culture. AuthErrors is left as it was.
            LoadSettingsAndCreateRestClient();
        }

        /*
         * AUTHENTICATION
         */
        public async Task<Guid> CreateUserAccount(string email, string password, AlviVelApiServicePriority priority)
        {
            // Both checks run before any network work. A null or empty password, or an email
            // without '@', throws AlviVelApiServiceException at once and no request is sent.
            ValidateEmailAddress(email);
            ValidatePassword(password);

            // Stays Guid.Empty if the server refuses the registration or every attempt ends in a
            // network exception. Callers detect failure by this value and read AuthErrors for the
            // server's reasons.
            var result = Guid.Empty;
            await Resilient(async () =>
            {
                var res = await PrioritisedClient(priority).Auth.Register(email, password);

                if (res.IsSuccess)
                {
                    result = res.Credentials.AuthId;
                }
                else
                {
                    // Only records the errors; nothing is thrown, so the flow continues to the
                    // resiliency throw below and the method returns Guid.Empty.
                    BuildAuthErrors(res, "Error creating user account");
                }
                
                // Thrown after both success and a refused registration, so only
                // HttpRequestException or TaskCanceledException leads to another attempt. Without
                // this throw Resilient would register the same account up to three times.
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Create user account via API", true);

            return result;
        }

        public async Task<Guid> CreateUserAccount(string email, string password)
        {
            // Uses Foreground priority; the same default applies to the other auth overloads
            // below.
            return await CreateUserAccount(email, password, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<IAuthCredentials> SignIn(string email, string password, AlviVelApiServicePriority priority)
        {
            ValidateEmailAddress(email);
            ValidatePassword(password);

            // Null unless an attempt completes with IsSuccess. A server refusal and exhausted
            // network retries therefore look the same to the caller, apart from AuthErrors.
            IAuthCredentials result = null;
            await Resilient(async () =>
            {
                // Unlike the other auth calls, this goes through the client's own SignIn rather
                // than its Auth member. The returned Credentials object is handed back as is.
                var res = await PrioritisedClient(priority).SignIn(email, password);

                if (res.IsSuccess)
                {
                    result = res.Credentials;
                }
                else
                {
                    BuildAuthErrors(res, "Error signing in");
                }

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Sign in user via API", true);

            return result;
        }

        public async Task<IAuthCredentials> SignIn(string email, string password)
        {
            return await SignIn(email, password, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<bool> VerifyUserAccount(Guid authId, string magicCode, AlviVelApiServicePriority priority)
        {
            // The magic code must be exactly five characters long. For example, "12345" passes and
            // "1234" throws before any request is made.
            ValidateAuthId(authId);
            ValidateMagicCode(magicCode);

            // Becomes true only when Verify reports success. A rejected code, a server error and
            // exhausted network retries all give false.
            var result = false;
            await Resilient(async () =>
            {
                var res = await PrioritisedClient(priority).Auth.Verify(authId, magicCode);

                if (res.IsSuccess)
                {
                    result = true;
                }
                else
                {
                    BuildAuthErrors(res, "Error verifying user account");
                }
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Verify user account via API", true);

            return result;
        }
        
        public async Task<bool> VerifyUserAccount(Guid authId, string magicCode)
        {
            return await VerifyUserAccount(authId, magicCode, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<bool> IsUserVerified(Guid authId, AlviVelApiServicePriority priority)
        {
            ValidateAuthId(authId);

            // False covers a non-success response and exhausted network retries alike, so the
            // return value alone does not separate "not verified" from "could not ask".
            var result = false;
            await Resilient(async () =>
            {
                var res = await PrioritisedClient(priority).Auth.IsUserVerified(authId);

                if (res.IsSuccess)
                {
                    result = true;
                }
                else
                {
                    BuildAuthErrors(res, "Error checking if user is verified");
                }
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Is user verified via API", true);

            return result;
        }

        public async Task<bool> IsUserVerified(Guid authId)
        {
            return await IsUserVerified(authId, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<bool> ResetPassword(string email, AlviVelApiServicePriority priority)
        {
            // Only the presence of '@' is checked locally; for example "a@" passes, and the server
            // decides whether the address is real.
            ValidateEmailAddress(email);

            // True only when ResetPassword reports success. On failure the server's errors, if
            // any, are copied into AuthErrors.
            var result = false;
            await Resilient(async () =>
            {
                var res = await PrioritisedClient(priority).Auth.ResetPassword(email);

                if (res.IsSuccess)
                {
                    result = true;
                }
                else
                {
                    BuildAuthErrors(res, "Error resetting user password");
                }
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Reset password via API", true);

            return result;
        }

        public async Task<bool> ResetPassword(string email)
        {
            return await ResetPassword(email, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<bool> ResendVerifyCode(Guid authId, AlviVelApiServicePriority priority)
        {
            // An empty authId throws AlviVelApiServiceException here, before the request.
            ValidateAuthId(authId);

            // True only when ReissueCode reports success; on failure the errors from the response
            // replace AuthErrors.
            var result = false;
            await Resilient(async () =>
            {
                var res = await PrioritisedClient(priority).Auth.ReissueCode(authId);

                if (res.IsSuccess)
                {
                    result = true;
                }
                else
                {
                    BuildAuthErrors(res, "Error resending verify code");
                }
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Resending verify code via API", true);

            return result;
        }

        public async Task<bool> ResendVerifyCode(Guid authId)
        {
            return await ResendVerifyCode(authId, DEFAULT_SERVICE_PRIORITY);
        }

        public void SignOut()
        {
            //start off with a fresh account errors 
            AuthErrors = new List<AuthError>();

            // This method writes nothing to _state, so a later Clear rebuilds the client with
            // whatever tokens _state still holds.
            _alvivelApiClient?.SignOut();
        }

        /// <summary>
        /// Replaces AuthErrors only when the response carries at least one error. A null response,
        /// null Errors or an empty list leaves the earlier AuthErrors in place, so after a
        /// successful call they may still hold errors from a previous failure.
        /// </summary>
        private void BuildAuthErrors(AuthResponse res, string description)
        {
            if (res?.Errors == null || !res.Errors.Any())
            {
                return;
            }

            AuthErrors = new List<AuthError>();
            foreach (var error in res.Errors)
            {
                // Null entries are skipped: they are neither logged nor added.
                if (error == null)
                {
                    continue;
                }
                // DuplicateUserName errors go into AuthErrors without a log entry; every other
                // code is logged at Error level along with the description.
                if (error.Code != AuthErrorCode.DuplicateUserName)
                {
                    // A null, empty or whitespace-only description is replaced before logging.
                    // Because the parameter is reassigned, the replacement also serves the later
                    // errors in the same loop.
                    if (string.IsNullOrEmpty(description) || string.IsNullOrWhiteSpace(description))
                    {
                        description = "unknown identity error";
                    }
                    _logger.Log(LogLevel.Error, this, "Identity Errors", description, error.Code, error.Description);
                }

                AuthErrors.Add(error);
            }
        }

        /// <summary>
        /// Has no initializer, so it stays null until SignOut or BuildAuthErrors assigns it.
        /// Callers should expect null as well as an empty list.
        /// </summary>
        public IList<AuthError> AuthErrors { get; set; }

        /*
         * User
         */
        public async Task<User> GetUserRemote(Guid userId)
        {
            // Uses Foreground priority.
            return await GetUserRemote(userId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Always asks the server: there is no cache read, no connectivity check and no HEAD, and
        /// the fetched user is not written to the database, unlike GetUser.
        /// </summary>
        public async Task<User> GetUserRemote(Guid userId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            
            // The client is resolved once, outside the callback, so every attempt uses the same
            // instance even if Clear replaces the field meanwhile.
            var client = PrioritisedClient(priority);
            
            // Null unless an attempt runs Handle, so it is null after three network failures.
            User remote = null;
            await Resilient(async () =>
            {
                var userResponse = await client.API.GetUser(userId);
                remote = _responseHandler.Handle<Common.Legacy.DTO.User, User>(userResponse, AlviVelException.ExternalCode.GetAccountFailureNotFound,
                    AlviVelException.ExternalCode.GetAccountFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET remote user account via API for {userId}", true);

            return remote;
        }

        public async Task<User> GetUser(Guid userId)
        {
            return await GetUser(userId, DEFAULT_SERVICE_PRIORITY);
        }
        
        public async Task<User> GetUser(Guid userId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);

            var client = PrioritisedClient(priority);
            // The local record is read before connectivity is checked, so the database is
            // consulted even offline.
            var local = await _database.UserRepository.GetUserById(userId);
            
            User result = null;
            User remote;
            
            // Offline, the cached user is returned with no network call. It may be null if the
            // user was never stored.
            if (!_connectivity.IsConnected)
            {
                return local;
            }
            
            //first, ping, but only if we have a local record
            if (local != null)
            {
                // Starts true so that a HEAD that fails with a network error, which Once swallows,
                // falls through to a full GET instead of serving a record that may be stale.
                var isModified = true;
                // Once makes a single attempt with no back-off, so a failed HEAD costs one request
                // and the GET below still gets its own three attempts.
                await Once(async serverModified =>
                    {
                        isModified = (await client.API.HeadUser(userId, serverModified)).IsModified;
                    }, local.ServerModified,
                    $"HEAD user via API for user: {userId}");

                // The server reports no change since local.ServerModified, so the cached user is
                // returned and no GET is made.
                if (!isModified)
                {
                    return local;
                }
            }
            
            remote = null;
            await Resilient(async () =>
            {
                var userResponse = await client.API.GetUser(userId);
                remote = _responseHandler.Handle<Common.Legacy.DTO.User, User>(userResponse, AlviVelException.ExternalCode.GetAccountFailureNotFound,
                    AlviVelException.ExternalCode.GetAccountFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET user account via API for {userId}", true);
        
            if (remote != null)
            {
                // The fetched user is stored, and the repository's returned object is handed back
                // rather than remote itself.
                result = await _database.UserRepository.InsertOrUpdateUser(remote);
            }
            else
            {
                // Reached when the GET gave nothing. If there was no local record either, the
                // method returns null.
                result = local;
            }
            
            return result;
        }
        
        public async Task<User> SaveUser(User user)
        {
            return await SaveUser(user, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<User> SaveUser(User user, AlviVelApiServicePriority priority)
        {
            // Checked explicitly because there is no id validator for users; nothing else about
            // the user is checked before sending.
            if (user == null)
            {
                throw new AlviVelApiServiceException("User cannot be null", AlviVelException.ExternalCode.UserCannotBeNull);
            }
            
            User result = null;
            await Resilient(async () =>
            {
                // Resolved inside the callback, unlike most methods, so each attempt picks up the
                // client current at that moment.
                var client = PrioritisedClient(priority);

                //server determines save type by weather it is given an id (update) or not (insert)
                //local repo determines save type by whether the PKID has a value
                AlviVelApiResponse<Common.Legacy.DTO.User> userResponse;
                var userDto = _mapper.MapTo<Common.Legacy.DTO.User>(user);
                // A user whose LastModified is UtcTime.Undefined has never been saved on the
                // server and is created; any other value sends an update keyed by user.Id.
                if (user.LastModified == UtcTime.Undefined)
                {
                    userResponse = await client.API.CreateUser(userDto);
                }
                else
                {
                    userResponse = await client.API.UpdateUser(user.Id, userDto);
                }
                
                // The saved user comes back from the server but is not written to the local
                // database here.
                result = _responseHandler.Handle<Common.Legacy.DTO.User, User>(userResponse, AlviVelException.ExternalCode.SaveUserFailure, 
                        AlviVelException.ExternalCode.SaveUserFailureNotFound);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Save user via API for User: {user.Id}", true);

            return result;
        }

        /*
         * Monitor
         */
        public async Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress)
        {
            return await CreateMonitor(ieeeAddress, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<ResultOrDefault<Monitor>> CreateMonitor(string ieeeAddress, AlviVelApiServicePriority priority)
        {
            // Built once outside the retry loop, so every attempt sends the same Epoch, taken from
            // _timeNow at call time. ieeeAddress is not checked and may be null.
            var tmp = new Monitor
            {
                IeeeAddress = ieeeAddress,
                Epoch = _timeNow.UtcNow
            };
            
            // Returned as is if every attempt ends in a network exception, so callers get a
            // failure with ResultStatus.Unknown and an empty message rather than null.
            var result = ResultOrDefault<Monitor>.Failure(ResultStatus.Unknown, string.Empty);
            await Resilient(async () =>
            {
                var client = PrioritisedClient(priority);
                // The mapping runs inside the callback and is repeated on each attempt.
                var tmpDto = _mapper.MapTo<Common.Legacy.DTO.Monitor>(tmp);
                
                var monitorResponse = await client.API.CreateMonitor(tmpDto);
                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Monitor, Monitor>(monitorResponse, AlviVelException.ExternalCode.CreateMonitorFailureNotFound,
                    AlviVelException.ExternalCode.CreateMonitorFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Create monitor via API for address {ieeeAddress}", true);

            return result;
        }

        public async Task<Monitor> GetMonitor(Guid userId, Guid monitorId)
        {
            return await GetMonitor(userId, monitorId, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<Monitor> GetMonitor(Guid userId, Guid monitorId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateMonitorId(monitorId);

            var client = PrioritisedClient(priority);
            // The cached monitor is looked up by monitorId alone; userId is used only in the HEAD
            // and GET requests.
            var local = await _database.MonitorRepository.GetMonitorById(monitorId);
            
            Monitor result;
            Monitor remote;

            if (!_connectivity.IsConnected)
            {
                return local;
            }

            //first, ping, but only if we have a local record
            if (local != null)
            {
                // Defaults to true so that a HEAD lost to a network error leads to a full GET.
                var isModified = true;
                await Once(async serverModified =>
                    {
                        // Passes local.ServerModified directly instead of the lambda's parameter;
                        // Once hands over that same value, so the result is the same.
                        isModified = (await client.API.HeadMonitor(userId, monitorId, local.ServerModified)).IsModified;
                    }, local.ServerModified,
                    $"HEAD monitor via API for User: {userId} Monitor: {monitorId}");

                if (!isModified)
                {
                    return local;
                }
            }
            
            remote = null;
            await Resilient(async () =>
            {
                var monitorResponse = await client.API.GetMonitor(userId, monitorId);
                remote = _responseHandler.Handle<Common.Legacy.DTO.Monitor, Monitor>(monitorResponse, AlviVelException.ExternalCode.GetMonitorFailureNotFound,
                    AlviVelException.ExternalCode.GetMonitorFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET monitor via API for User: {userId} Monitor: {monitorId}", true);
        
            if (remote != null)
            {
                // A non-null fetch is stored, and the repository's copy is returned.
                result = await _database.MonitorRepository.InsertOrUpdateMonitor(remote);
            }
            else
            {
                // Falls back to the cached monitor, which may be null, when the fetch gave
                // nothing.
                result = local;
            }
            
            return result;
        }

        public async Task<List<Monitor>> GetMonitors(Guid userId)
        {
            return await GetMonitors(userId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Unlike the single-item reads, there is no connectivity check before the HEAD. The newest
        /// ServerModified among the local monitors is used for the comparison. A successful fetch
        /// replaces the cached list through InsertMonitors, and the stored result is returned. A
        /// failed fetch returns the local list.
        /// </summary>
        public async Task<List<Monitor>> GetMonitors(Guid userId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);

            var client = PrioritisedClient(priority);
            // Reads every cached monitor; the call takes no userId.
            var local = await _database.MonitorRepository.Get();
            
            List<Monitor> result = null;
            // A null or empty cache skips the HEAD and goes straight to the GET.
            if (local?.Count > 0)
            {
                var isModified = true;
                await Once(async serverModified =>
                    {
                        isModified = (await client.API.HeadAllMonitors(userId, serverModified)).IsModified;
                    }, local.FindLatestServerModifiedItem(true),
                    $"HEAD monitors via API for User: {userId}");

                if (!isModified)
                {
                    return local;
                }
            }
            
            result = null;
            await Resilient(async () =>
            {
                var monitorsResponse = await client.API.GetAllMonitors(userId);
                // The whole list is mapped to List<Monitor> in one Handle call.
                result =
                    _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.Monitor>, List<Monitor>>(monitorsResponse,
                        AlviVelException.ExternalCode.GetDogsFailureNotFound, AlviVelException.ExternalCode.GetDogsFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"GET all Monitors via API for User: {userId}", true);
            
            if (result != null)
            {
                local = await _database.MonitorRepository.InsertMonitors(result, true);
                result = local;
            }
            else
            {
                // If the fetch gave nothing, the cached list is returned, which may be null or
                // empty.
                result = local;
            }

            return result;
        }

        public async Task<ResultOrDefault<Dog>> AttachMonitor(Guid userId, Dog dog, Monitor monitor)
        {
            return await AttachMonitor(userId, dog, monitor, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<ResultOrDefault<Dog>> AttachMonitor(Guid userId, Dog dog, Monitor monitor,
            AlviVelApiServicePriority priority)
        {
            // Only the dog and the monitor are checked; userId is not validated here, so
            // Guid.Empty would reach the server.
            ValidateDog(dog);
            ValidateMonitor(monitor);

            var client = PrioritisedClient(priority);
            
            // Returned unchanged if all attempts fail on network errors; the updated dog from a
            // success is not stored locally.
            var result = ResultOrDefault<Dog>.Failure(ResultStatus.Unknown, "");
            await Resilient(async () =>
            {
                var dogResponse = await client.API.AttachMonitor(userId, dog.Id, monitor.Id);
                // HandleWithDefault yields a ResultOrDefault rather than a bare model, so failures
                // reach the caller as a result value.
                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Dog, Dog>(dogResponse, AlviVelException.ExternalCode.AttachMonitorFailureNotFound,
                    AlviVelException.ExternalCode.AttachMonitorFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Attach Monitor {monitor.IeeeAddress} to Dog {dog.Name} via API", true);

            return result;
        }

        public async Task<ResultOrDefault<Dog>> ReplaceMonitor(Guid userId, Dog dog, Monitor monitor)
        {
            return await ReplaceMonitor(userId, dog, monitor, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<ResultOrDefault<Dog>> ReplaceMonitor(Guid userId, Dog dog, Monitor monitor,
            AlviVelApiServicePriority priority)
        {
            // Same checks as AttachMonitor: null objects and empty ids throw, userId is not
            // checked.
            ValidateDog(dog);
            ValidateMonitor(monitor);
            
            var client = PrioritisedClient(priority);
            
            // Stays a failure with ResultStatus.Unknown unless an attempt gets as far as handling
            // a response.
            var result = ResultOrDefault<Dog>.Failure(ResultStatus.Unknown, "");
            await Resilient(async () => 
            {
                var dogResponse = await client.API.ReplaceMonitor(userId, dog.Id, monitor.Id);
                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Dog, Dog>(dogResponse, AlviVelException.ExternalCode.ReplaceMonitorFailureNotFound,
                    AlviVelException.ExternalCode.ReplaceMonitorFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Replace Monitor {monitor.IeeeAddress} on Dog {dog.Name} via API", true);

            return result;
        }
        
        public async Task<ResultOrDefault<Dog>> RemoveMonitor(Guid userId, Dog dog, Monitor monitor)
        {
            return await RemoveMonitor(userId, dog, monitor, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<ResultOrDefault<Dog>> RemoveMonitor(Guid userId, Dog dog, Monitor monitor, AlviVelApiServicePriority priority)
        {
            // Null dog or monitor, or an empty id on either, throws AlviVelApiServiceException
            // before any request.
            ValidateDog(dog);
            ValidateMonitor(monitor);

            var client = PrioritisedClient(priority);
            
            // As with attach and replace, the dog returned on success is handed back without a
            // database write.
            var result = ResultOrDefault<Dog>.Failure(ResultStatus.Unknown, "");
            await Resilient(async () =>
            {
                var dogResponse = await client.API.RemoveMonitor(userId, dog.Id, monitor.Id);
                result = _responseHandler.HandleWithDefault<Common.Legacy.DTO.Dog, Dog>(dogResponse, AlviVelException.ExternalCode.RemoveMonitorFailureNotFound,
                    AlviVelException.ExternalCode.RemoveMonitorFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Remove/detach Monitor {monitor.IeeeAddress} from Dog {dog.Name} via API", true);

            return result;
        }

        /*
         * Dog
         */
        public async Task<Dog> GetDog(Guid userId, Guid dogId)
        {
            return await GetDog(userId, dogId, DEFAULT_SERVICE_PRIORITY);
        }
        
        /// <summary>
        /// Same cache-first pattern as GetUser. If the fetch yields nothing, the local record,
        /// possibly null, is returned.
        /// </summary>
        public async Task<Dog> GetDog(Guid userId, Guid dogId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);
            var local = await _database.DogRepository.GetDogById(dogId);
            
            if (!_connectivity.IsConnected)
            {
                return local;
            }

            //first, ping, but only if we have a local record
            if (local != null)
            {
                // Defaults to true so that a failed HEAD falls through to the GET.
                var isModified = true;
                await Once(async serverModified =>
                {
                    // The cached dog's ServerModified, passed in through Once, is what the server
                    // compares against.
                    isModified = (await client.API.HeadDog(userId, dogId, serverModified)).IsModified;
                }, local.ServerModified, $"HEAD dog via API for User: {userId} Dog: {dogId}");
                
                if(!isModified)
                {
                    return local;
                }
            }
            
            //next, go to the service
            Dog remote = null;
            // Up to three attempts; the local record set aside above is the fallback.
            await Resilient(async () =>
            {
                var dogResponse = await client.API.GetDog(userId, dogId);
                remote = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(dogResponse, 
                    AlviVelException.ExternalCode.GetDogFailureNotFound, AlviVelException.ExternalCode.GetDogFailure);

                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get dog via API for User: {userId} Dog: {dogId}", true);

            // Offline and failure paths both end in local, so callers cannot tell a stale cache
            // from a fresh one by the return value.
            if (remote == null)
            {
                return local;
            }

            //update the db
            return await _database.DogRepository.InsertOrUpdateDog(remote);
        }

        [Obsolete]
        public async Task<List<Dog>> GetDogsObsolete(Guid userId)
        {
            return await GetDogsObsolete(userId, DEFAULT_SERVICE_PRIORITY);
        }

        [Obsolete]
        public async Task<List<Dog>> GetDogsObsolete(Guid userId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);

            var client = PrioritisedClient(priority);
            // Reads every cached dog, without filtering by userId.
            var local = await _database.DogRepository.GetDogs();
            
            // Offline returns the cache, possibly null.
            if (!_connectivity.IsConnected)
            {
                return local;
            }
            
            //first, ping, but only if we have a local record
            if (local?.Count > 0)
            {
                var isModified = true;
                await Once(async serverModified =>
                    {
                        isModified = (await client.API.HeadAllDogs(userId, serverModified)).IsModified;
                    }, local.FindLatestServerModifiedItem(true),
                    $"HEAD dogs via API for User: {userId}");
                
                if (!isModified)
                {
                    return local;
                }
            }
            
            // Delegates to GetDogs, which never writes to the database, so the fresh list is
            // returned but not cached here.
            var result = await GetDogs(userId, priority);
            // An empty remote list is treated like a failed fetch: the method returns the cached
            // list instead.
            if (result != null && result.Count > 0)
            {
                return result;
            }
            
            return local;
        }

        public async Task<List<Dog>> GetDogs(Guid userId)
        {
            return await GetDogs(userId, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<List<Dog>> GetDogs(Guid userId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);

            // GetDogs does no connectivity check and no cache read; it always tries the server.
            var client = PrioritisedClient(priority);
            
            List<Dog> remoteDogs = null;
            // The id check above sits outside this try, so an empty userId still throws to the
            // caller.
            try
            {
                await Resilient(async () =>
                {
                    var dogsResponse = await client.API.GetAllDogs(userId);
                    remoteDogs = _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.Dog>, List<Dog>>(dogsResponse,
                        AlviVelException.ExternalCode.GetDogsFailureNotFound, AlviVelException.ExternalCode.GetDogsFailure);

                    throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
                }, $"Get dogs via API for User: {userId}", true);
            }
            catch (AlviVelApiServiceException ex)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex, $"Get dogs via API for user: {userId} service exception.")));
            }
            
            // Null when no attempt ran Handle or the exception above was caught.
            return remoteDogs;
        }

        public async Task<Dog> SaveDog(Guid userId, Dog dog)
        {
            return await SaveDog(userId, dog, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<Dog> SaveDog(Guid userId, Dog dog, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            // ValidateDog rejects a null dog or an empty dog.Id before any request.
            ValidateDog(dog);
            
            var client = PrioritisedClient(priority);
            
            Dog result = null;
            await Resilient(async () =>
            {
                AlviVelApiResponse<Common.Legacy.DTO.Dog> dogResponse;
                var dogDto = _mapper.MapTo<Common.Legacy.DTO.Dog>(dog);
                // A dog whose LastModified is UtcTime.Undefined is created; otherwise it is
                // updated. This is the same rule SaveUser uses.
                if (dog.LastModified == UtcTime.Undefined)
                {
                    dogResponse = await client.API.CreateDog(userId, dogDto);
                }
                else
                {
                    // The id in the route comes from the mapped DTO, dogDto.Id.
                    dogResponse = await client.API.UpdateDog(userId, dogDto.Id, dogDto);
                }

                // The saved dog is returned from the server's response without a local database
                // write.
                result = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(dogResponse, 
                    AlviVelException.ExternalCode.SaveDogFailureNotFound, AlviVelException.ExternalCode.SaveDogFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Save dog {dog.Name} via API for User: {userId}", true);

            return result;
        }
        
        public async Task<Dog> RemoveDog(Guid userId, Guid dogId)
        {
            return await RemoveDog(userId, dogId, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<Dog> RemoveDog(Guid userId, Guid dogId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);
            
            Dog result = null;
            await Resilient(async () =>
            {
                // The dog from the delete response is returned; the local cache is not changed
                // here.
                var dogResponse = await client.API.DeleteDog(userId, dogId);
                result = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(dogResponse, 
                    AlviVelException.ExternalCode.RemoveDogFailureNotFound, AlviVelException.ExternalCode.RemoveDogFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Remove dog via API for User: {userId} Dog: {dogId}", true);

            return result;
        }

        public async Task<Dog> ShareDogOwnership(Guid userId, Guid dogId, string emailAddress)
        {
            return await ShareDogOwnership(userId, dogId, emailAddress, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<Dog> ShareDogOwnership(Guid userId, Guid dogId, string emailAddress, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            // emailAddress is not checked locally, unlike in the auth methods; it is wrapped in
            // LegacyEmail and sent as given.
            var client = PrioritisedClient(priority);
            
            Dog result = null;
            await Resilient(async () =>
            {
                // The dog object from the share response is what the method returns.
                var dogResponse = await client.API.ShareDog(userId, dogId, new Common.Legacy.DTO.LegacyEmail(emailAddress));
                result = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(dogResponse, 
                    AlviVelException.ExternalCode.ShareDogOwnerNotFound, AlviVelException.ExternalCode.ShareDogOwnerFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Share dog ownership via API for User: {userId} Dog: {dogId} Email: {emailAddress}", true);

            return result;
        }
        
        public async Task<List<string>> GetDogOwners(Guid userId, Guid dogId)
        {
            return await GetDogOwners(userId, dogId, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<List<string>> GetDogOwners(Guid userId, Guid dogId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);
            
            // Null unless an attempt runs Handle; the list is the co-owner strings exactly as the
            // server returned them.
            List<string> result = null;
            await Resilient(async () =>
            {
                var coOwnersResponse = await client.API.GetCoOwners(userId, dogId);
                result = _responseHandler.Handle<List<string>, List<string>>(coOwnersResponse, 
                    AlviVelException.ExternalCode.GetDogCoOwnersNotFound, AlviVelException.ExternalCode.GetDogCoOwnersFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get dog co-owners via API for User: {userId} Dog: {dogId}", true);

            return result;
        }

        /*
         * Dog photos
         */
        public async Task<Stream> GetDogPhoto(Guid userId, Guid dogId, Guid photoId)
        {
            return await GetDogPhoto(userId, dogId, photoId, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<Stream> GetDogPhoto(Guid userId, Guid dogId, Guid photoId, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            // photoId is checked before dogId, so when both are empty the photo error is the one
            // thrown.
            ValidatePhotoId(photoId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);
            
            // Null unless an attempt runs Handle.
            Stream result = null;
            await Resilient(async () =>
            {
                var dogPhotoResponse = await client.API.GetDogPhoto(userId, dogId, photoId);
                result = _responseHandler.Handle<Stream, Stream>(dogPhotoResponse, 
                    AlviVelException.ExternalCode.SaveDogFailureNotFound, AlviVelException.ExternalCode.SaveDogFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get dog profile photo via API for User: {userId} Dog: {dogId} PhotoId: {photoId}", true);

            return result;
        }

        public async Task<Dog> UploadDogPhoto(Guid userId, Guid dogId, Stream imageStream)
        {
            return await UploadDogPhoto(userId, dogId, imageStream, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<Dog> UploadDogPhoto(Guid userId, Guid dogId, Stream imageStream, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            // imageStream is not checked, and the same stream instance is passed on every attempt.
            var client = PrioritisedClient(priority);
            
            Dog result = null;
            await Resilient(async () =>
            {
                // On success the updated dog is returned rather than a photo reference.
                var dogResponse = await client.API.UploadDogPhoto(userId, dogId, imageStream);
                result = _responseHandler.Handle<Common.Legacy.DTO.Dog, Dog>(dogResponse, 
                    AlviVelException.ExternalCode.UploadDogPhotoNotFound, AlviVelException.ExternalCode.UploadDogPhotoFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Upload dog profile photo for dog {dogId} via API for User: {userId}", true);

            return result;
        }

        public async Task<IList<DogBreed>> GetBreeds(IList<DogBreed> breeds)
        {
            return await GetBreeds(breeds, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<IList<DogBreed>> GetBreeds(IList<DogBreed> breeds, AlviVelApiServicePriority priority)
        {
            // No connectivity check here; the caller supplies the cached breeds instead of the
            // database.
            var client = PrioritisedClient(priority);
            
            // A null or empty list skips the HEAD and goes straight to the GET.
            if (breeds?.Count > 0)
            {
                var isModified = true;
                await Once(async modified =>
                    {
                        isModified = (await client.API.HeadAllDogBreeds(modified)).IsModified;
                    }, breeds.FindLatestServerModifiedItem(true),
                    "HEAD dog breeds via API");
                
                if (!isModified)
                {
                    // Null here means "unchanged", so the caller keeps its own list; it is not an
                    // error.
                    return null;
                }
            }
            
            IList<DogBreed> remote = null;
            await Resilient(async () =>
            {
                var breedsResponse = await client.API.GetAllDogBreeds();
                remote = _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.DogBreed>, List<DogBreed>>(breedsResponse, 
                    AlviVelException.ExternalCode.GetDogBreedsFailureNotFound, AlviVelException.ExternalCode.GetDogBreedsFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "GET dog breeds via API", true);

            // If the fetch gave nothing, the caller's list comes back, which may itself be null.
            return remote ?? breeds;
        }

        public async Task<List<DogBreed>> GetBreeds()
        {
            return await GetBreeds(DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<List<DogBreed>> GetBreeds(AlviVelApiServicePriority priority)
        {
            var client = PrioritisedClient(priority);
            // Unlike the overload above, this one reads and writes the breed table itself.
            var local = await _database.DogBreedRepository.Get();
            
            List<DogBreed> result;
            if (!_connectivity.IsConnected)
            {
                return local;
            }

            if (local?.Count > 0)
            {
                var isModified = true;
                // This HEAD runs through Resilient, so it gets up to three attempts with back-off,
                // where other HEADs use Once's single try.
                await Resilient(async () =>
                {
                    var isModifiedResponse =
                        await client.API.HeadAllDogBreeds(local[0].ServerModified);
                    
                    isModified = isModifiedResponse.IsModified;
                    
                    throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
                }, "HEAD dog breeds via API", true);

                // An unchanged list returns the cache. A HEAD that never completes leaves
                // isModified true, which leads to the GET below.
                if (!isModified)
                {
                    return local;
                }
            }
            
            List<DogBreed> remote = null;
            await Resilient(async () =>
            {
                var breedsResponse = await client.API.GetAllDogBreeds();
                remote =
                _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.DogBreed>, List<DogBreed>>(breedsResponse,
                    AlviVelException.ExternalCode.GetDogBreedsFailureNotFound,
                    AlviVelException.ExternalCode.GetDogBreedsFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "GET dog breeds via API", true);

            if (remote != null)
            {
                // The stored breeds are replaced with the fetched list, and the repository's
                // result is returned.
                result = await _database.DogBreedRepository.DropAndInsertBreeds(remote);
            }
            else
            {
                // The fetch gave nothing, so the cached list is returned.
                result = local;
            }
            
            return result;
        }

        public async Task<List<ActivityBlock>> GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime)
        {
            return await GetActivityBlocks(userId, dogId, startTime, endTime, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Gets the Activity Blocks for the specified Dog as JSON from the API.
        /// </summary>
        /// <param name="userId">User identifier associated with the Dog.</param>
        /// <param name="dogId">Dog identifier of the Dog to retrieve the activity blocks for.</param>
        /// <param name="startTime">Start time of the Activity days data. Inclusive.</param>
        /// <param name="endTime">End time of the Activity days data. Exclusive.</param>
        /// <param name="priority">Priotiy of the operation to be performed.</param>
        /// <returns>Sub-task</returns>
        public async Task<List<ActivityBlock>> GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);
            
            // The activity and step reads below never read or write the database.
            var client = PrioritisedClient(priority);
            // Starts as an empty list, so offline returns an empty list, never null. After a
            // completed attempt it holds whatever Handle returned.
            var remote = new List<ActivityBlock>();
            
            if(!_connectivity.IsConnected)
            {
                return remote;
            }
            
            await Resilient(async () =>
            {
                // startTime is inclusive and endTime exclusive; both are passed to the server
                // unchanged.
                var activityBlocksResponse = await client.API.GetActivityBlocks(userId, dogId, startTime, endTime);
                remote = _responseHandler.Handle<List<Common.Legacy.DTO.ActivityBlock>, List<ActivityBlock>>(activityBlocksResponse, 
                    AlviVelException.ExternalCode.GetActivityBlocksFailureNotFound, AlviVelException.ExternalCode.GetActivityBlocksFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get Activity Blocks via API for User: {userId} Dog: {dogId} and StartTime: {startTime} EndTime: {endTime}", true);

            return remote;
        }

        public async Task<List<ActivityBlock>> GetActivityBlocksForDay(Guid userId, Guid dogId, Date date)
        {
            // Passes Foreground priority to DoGetActivityBlocksForDay, which is public despite its
            // prefix.
            return await DoGetActivityBlocksForDay(userId, dogId, date, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<List<ActivityBlock>> DoGetActivityBlocksForDay(Guid userId, Guid dogId, Date date, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);
            
            var client = PrioritisedClient(priority);
            // Empty when offline; on success it becomes the handled response for that single date.
            var remote = new List<ActivityBlock>();

            if (!_connectivity.IsConnected)
            {
                return remote;
            }
            
            await Resilient(async () =>
            {
                var activityBlocksResponse = await client.API.GetActivityDay(userId, dogId, date);
                remote = _responseHandler.Handle<IEnumerable<Common.Legacy.DTO.ActivityBlock>, List<ActivityBlock>>(activityBlocksResponse, 
                    AlviVelException.ExternalCode.GetActivityBlocksFailureNotFound, AlviVelException.ExternalCode.GetActivityBlocksFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get Activity Blocks via API for User: {userId} Dog: {dogId} and Date: {date}", true);

            return remote;
        }

        /// <summary>
        /// Private and unvalidated; its callers check the ids. It returns null if no attempt runs
        /// the handler.
        /// </summary>
        private async Task<List<ActivityDay>> DoGetActivityDaysForMonth(Guid userId, Guid dogId, Date month, AlviVelApiServicePriority priority)
        {
            var client = PrioritisedClient(priority);

            List<ActivityDay> remote = null;
            await Resilient(async () =>
            {
                var activityDaysResponse = await client.API.GetActivityMonth(userId, dogId, month);
                // Uses HandleBreakOnNotFound rather than Handle; the activity day, month and range
                // helpers all use this variant.
                remote = _responseHandler.HandleBreakOnNotFound<IEnumerable<Common.Legacy.DTO.ActivityDay>, List<ActivityDay>>(activityDaysResponse, 
                        AlviVelException.ExternalCode.GetActivityDaysFailureNotFound, AlviVelException.ExternalCode.GetActivityDaysFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get Activity Days via API for User: {userId} Dog: {dogId} and Month: {month}", true);

            return remote;
        }

        public async Task<List<ActivityDay>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date month)
        {
            return await GetActivityDaysForMonth(userId, dogId, month, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Gets the Activity Days for the Month from the API service.
        /// This implementation ignores if the head value and just gets the whole month in the requested month.
        /// </summary>
        /// <param name="userId">User identifier associated with the Dog.</param>
        /// <param name="dogId">Dog identifier of the Dog to retrieve the activity blocks for.</param>
        /// <param name="month">Month of the Activity data. Inclusive.</param>
        /// <returns>Sub-task</returns>
        public async Task<List<ActivityDay>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date month, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);
            
            var result = new List<ActivityDay>();
            // No connectivity check and no HEAD; the month is always fetched.
            var remote = await DoGetActivityDaysForMonth(userId, dogId, month, priority);
            // A null fetch becomes an empty list, so callers never receive null from this
            // overload.
            if (remote != null)
            {
                result = remote;
            }
            //do not fall back to the database, return empty here if remote is null

            return result;
        }

        public async Task<List<ActivityDay>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date month,
            UtcTime serviceLastModified)
        {
            return await GetActivityDaysForMonth(userId, dogId, month, serviceLastModified, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<List<ActivityDay>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date month,
            UtcTime serviceLastModified, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);
            
            // Empty is returned offline, when the server reports no change, and when the fetch
            // fails. Callers must keep their own data when they get an empty list.
            var result = new List<ActivityDay>();
            
            if (!_connectivity.IsConnected)
            {
                return result;
            }

            // Starts true, so a HEAD lost to a network error still leads to the fetch.
            var isModified = true;
            await Once(async serverModified =>
                {
                    isModified = (await client.API.HeadActivityMonth(userId, dogId, month, serverModified)).IsModified;
                }, serviceLastModified,
                $"HEAD Activity Days via API for User: {userId} Dog: {dogId} and Month: {month}");

            // serviceLastModified is the caller's timestamp; the server judged nothing changed
            // since then.
            if (!isModified)
            {
                return result;
            }
            
            // The fetch is a separate request with its own three attempts after the single HEAD.
            var remote = await DoGetActivityDaysForMonth(userId, dogId, month, priority);
            if (remote != null)
            {
                result = remote;
            }
            //do not fall back to the database, return empty here if remote is null

            return result;
        }

        public async Task<bool> HeadActivityMonths(Guid userId, Guid dogId, UtcTime serverModifiedDate)
        {
            return await HeadActivityMonths(userId, dogId, serverModifiedDate, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<bool> HeadActivityMonths(Guid userId, Guid dogId, UtcTime serverModifiedDate,
            AlviVelApiServicePriority priority)
        {
            // No id check and no connectivity check here; GetActivityMonths checks the ids before
            // calling in.
            var client = PrioritisedClient(priority);
            // Starts true, so any HEAD failure Once swallows is reported as "modified" and prompts
            // a fetch.
            var isModified = true;
            
            await Once(async serverModified =>
                {
                    isModified = (await client.API.HeadActivityMonths(userId, dogId, serverModified)).IsModified;
                }, serverModifiedDate,
                $"HEAD all Activity Months via API for User: {userId} Dog: {dogId}");

            return isModified;
        }

        private async Task<List<ActivityMonth>> DoGetActivityMonth(Guid userId, Guid dogId, AlviVelApiServicePriority priority)
        {
            var client = PrioritisedClient(priority);

            // Null unless an attempt runs the handler.
            List<ActivityMonth> remote = null;
            await Resilient(async () =>
            {
                var activityMonthResponse = await client.API.GetActivityMonths(userId, dogId);
                remote = _responseHandler.HandleBreakOnNotFound<IEnumerable<Common.Legacy.DTO.ActivityMonth>, List<ActivityMonth>>(activityMonthResponse, 
                    AlviVelException.ExternalCode.GetActivityMonthsFailureNotFound, AlviVelException.ExternalCode.GetActivityMonthsFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get all Activity Months via API for User: {userId} Dog: {dogId}", true);

            return remote;
        }
        
        public async Task<List<ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId, UtcTime serverModifiedDate)
        {
            return await GetActivityMonths(userId, dogId, serverModifiedDate, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Gets all the Activity Months from the API, for the specified Dog identifier
        /// </summary>
        /// <param name="userId">User identifier associated with the Dog.</param>
        /// <param name="dogId">Dog identifier of the Dog to retrieve the activity blocks for.</param>
        /// <param name="serverModifiedDate">Server last modified date.</param>
        /// <param name="priority">Priority of the request to get the Activity Months.</param>
        /// <returns></returns>
        public async Task<List<ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId, UtcTime serverModifiedDate,
            AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var result = new List<ActivityMonth>();

            // False means the server reports no change since serverModifiedDate; a fresh empty
            // list is returned and no GET is made.
            if (!await HeadActivityMonths(userId, dogId, serverModifiedDate, priority))
            {
                return new List<ActivityMonth>();
            }

            // Up to three fetch attempts; a null result leaves the empty list.
            var remote = await DoGetActivityMonth(userId, dogId, priority);
            if (remote != null)
            {
                result = remote;
            }
            //do not fall back to the database, return empty here if remote is null

            return result ?? new List<ActivityMonth>();
        }

        public async Task<List<ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId)
        {
            return await GetActivityMonths(userId, dogId, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Gets all the Activity Months from the API, for the specified Dog identifier
        /// </summary>
        /// <param name="userId">User identifier associated with the Dog.</param>
        /// <param name="dogId">Dog identifier of the Dog to retrieve the activity blocks for.</param>
        /// <param name="priority">Priority of the request to get the Activity Months.</param>
        /// <returns></returns>
        public async Task<List<ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId,
            AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            // This overload skips the HEAD and always fetches.
            var result = new List<ActivityMonth>();

            var remote = await DoGetActivityMonth(userId, dogId, priority);
            if (remote != null)
            {
                result = remote;
            }
            //do not fall back to the database, return empty here if remote is null

            return result;
        }

        private async Task<List<ActivityDay>> DoGetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate,
            AlviVelApiServicePriority priority)
        {
            var client = PrioritisedClient(priority);
            // Null unless an attempt runs the handler.
            List<ActivityDay> remote = null;

            await Resilient(async () =>
            {
                // startDate and endDate are both inclusive and are sent unchanged.
                var activityDaysResponse = await client.API.GetActivityDays(userId, dogId, startDate, endDate);
                remote = _responseHandler.HandleBreakOnNotFound<List<Common.Legacy.DTO.ActivityDay>, List<ActivityDay>>(activityDaysResponse, 
                    AlviVelException.ExternalCode.GetActivityDaysFailureNotFound, AlviVelException.ExternalCode.GetActivityDaysFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get Activity Days via API for User: {userId} Dog: {dogId} startDate: {startDate} to {endDate}", true);

            return remote;
        }

        public async Task<List<ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate)
        {
            return await GetActivityDays(userId, dogId, startDate, endDate, DEFAULT_SERVICE_PRIORITY);
        }

        /// <summary>
        /// Gets the Activity Days from the API service.
        /// This implementation ignores if the head value and just gets the whole month in the requested month.
        /// </summary>
        /// <param name="userId">User identifier associated with the Dog.</param>
        /// <param name="dogId">Dog identifier of the Dog to retrieve the activity blocks for.</param>
        /// <param name="startDate">Start date of the Activity data. Inclusive.</param>
        /// <param name="endDate">End date of the Activity data. Inclusive.</param>
        /// <param name="priority">Priority of the request to get the Activity days.</param>
        /// <returns>Sub-task</returns>
        public async Task<List<ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate,
            AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var result = new List<ActivityDay>();
            // No connectivity check and no HEAD; a null fetch becomes an empty list.
            var remote = await DoGetActivityDays(userId, dogId, startDate, endDate, priority);
            if (remote != null)
            {
                result = remote;
            }
            //do not fall back to the database, return empty here if remote is null

            return result;
         }

        public async Task<List<ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate,
            UtcTime serviceLastModified)
        {
            return await GetActivityDays(userId, dogId, startDate, endDate, serviceLastModified, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<List<ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate,
            UtcTime serviceLastModified, AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);

            var client = PrioritisedClient(priority);
            // Empty covers offline, unchanged and failed alike, so callers must keep their
            // existing days on an empty result.
            var result = new List<ActivityDay>();

            if (!_connectivity.IsConnected)
            {
                return result;
            }

            var isModified = true;
            // One HEAD attempt; if it fails, isModified stays true and the range is fetched.
            await Once(async serverModified =>
                {
                    isModified = (await client.API.HeadActivityDays(userId, dogId, startDate, endDate, serverModified)).IsModified;
                }, serviceLastModified,
                $"HEAD Activity Days via API for User: {userId} Dog: {dogId} startDate: {startDate} to endDate :{endDate}");

            if (!isModified)
            {
                return result;
            }
            
            // This second request has its own three attempts.
            var remote = await DoGetActivityDays(userId, dogId, startDate, endDate, priority);
            if (remote != null)
            {
                result = remote;
            }
            //do not fall back to the database, return empty here if remote is null

            return result;
        }

        public async Task<UserTraceEvent> SaveEvent(UserTraceEvent utEvent)
        {
            // Defaults to Background priority rather than Foreground; both currently resolve to
            // the same client.
            return await SaveEvent(utEvent, AlviVelApiServicePriority.Background);
        }

        public async Task<UserTraceEvent> SaveEvent(UserTraceEvent utEvent, AlviVelApiServicePriority priority)
        {
            // Only UserId is checked; DogId, Type and Timestamp go to the server unchecked.
            ValidateUserId(utEvent.UserId);

            var client = PrioritisedClient(priority);
            UserTraceEvent result = null;
            await Resilient(async () =>
            {
                // The mapping is redone on each attempt; the event saved on the server is returned
                // but not stored locally.
                var utEventDto = _mapper.MapTo<Common.Legacy.DTO.UserTraceEvent>(utEvent);
                var createEventResponse = await client.API.CreateUserEvent(utEventDto);
                
                result = _responseHandler.Handle<Common.Legacy.DTO.UserTraceEvent, UserTraceEvent>(createEventResponse, 
                    AlviVelException.ExternalCode.SaveEventFailure, AlviVelException.ExternalCode.SaveEventFailure);
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Save event {utEvent?.Type} at {utEvent?.Timestamp} via API for User: {utEvent?.UserId} (Dog: {utEvent?.DogId}", true);

            return result;
        }

        public async Task<Settings> GetSettings()
        {
            return await GetSettings(DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<Settings> GetSettings(AlviVelApiServicePriority priority)
        {
            // No connectivity check; the result is null if no attempt runs HandleForSettings.
            var client = PrioritisedClient(priority);
            Settings result = null;
            await Resilient(async () =>
            {
                var settingsResponse = await client.API.GetSettings();
                // Settings use a dedicated handler method rather than the generic Handle.
                result = _responseHandler.HandleForSettings(settingsResponse,
                    AlviVelException.ExternalCode.SettingsFailureNotFound,
                    AlviVelException.ExternalCode.SettingsFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, "Load Settings via API", true);

            return result;
        }
        public async Task<List<StepBlock>> GetStepBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime)
        {
            return await GetStepBlocks(userId, dogId, startTime, endTime, DEFAULT_SERVICE_PRIORITY);
        }

        public async Task<List<StepBlock>> GetStepBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime,
            AlviVelApiServicePriority priority)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);
            
            var client = PrioritisedClient(priority);
            // Empty when offline; otherwise replaced by the handled response of the last attempt
            // that ran.
            var remote = new List<StepBlock>();
            
            if(!_connectivity.IsConnected)
            {
                return remote;
            }
            
            await Resilient(async () =>
            {
                // startTime and endTime are sent unchanged to the step-block endpoint.
                var stepBlocksResponse = await client.API.GetStepBlocks(userId, dogId, startTime, endTime);
                remote = _responseHandler.Handle<List<Common.Legacy.DTO.StepBlockDto>, List<StepBlock>>(stepBlocksResponse, 
                    AlviVelException.ExternalCode.GetStepBlocksFailureNotFound, AlviVelException.ExternalCode.GetStepBlocksFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get step Blocks via API for User: {userId} Dog: {dogId} and StartTime: {startTime} EndTime: {endTime}", true);

            return remote;
        }

        /// <summary>
        /// Has no priority overload; it always uses Foreground.
        /// </summary>
        public async Task<List<StepBlock>> GetStepBlocksByTimestamp(Guid userId, Guid dogId, UtcTime startTime,
            UtcTime endTime)
        {
            ValidateUserId(userId);
            ValidateDogId(dogId);
            
            var client = PrioritisedClient(AlviVelApiServicePriority.Foreground);
            var remote = new List<StepBlock>();
            
            if(!_connectivity.IsConnected)
            {
                return remote;
            }
            
            await Resilient(async () =>
            {
                // Queries by timestamp through a different endpoint from GetStepBlocks, but
                // handles the response with the same error codes.
                var stepResponse = await client.API.GetStepBlocksByTimestamp(userId, dogId, startTime, endTime);
                remote = _responseHandler.Handle<List<Common.Legacy.DTO.StepBlockDto>, List<StepBlock>>(stepResponse, 
                    AlviVelException.ExternalCode.GetStepBlocksFailureNotFound, AlviVelException.ExternalCode.GetStepBlocksFailure);
                
                throw new AlviVelResiliencyException("Operation completed, cancelling resiliency");
            }, $"Get step blocks by timestamp via API for User: {userId} Dog: {dogId} and StartTime: {startTime} EndTime: {endTime}", true);

            return remote;
        }

        #region validation

        private void ValidatePhotoId(Guid photoId)
        {
            // Each Validate*Id helper passes its own error code and message to ValidateGuid.
            ValidateGuid(photoId, AlviVelException.ExternalCode.PhotoIdCannotBeNull, "photoId cannot be empty");
        }

        private void ValidateAuthId(Guid authId)
        {
            ValidateGuid(authId, AlviVelException.ExternalCode.AuthIdCannotBeNull, "authId cannot be empty");
        }

        private void ValidateUserId(Guid userId)
        {
            ValidateGuid(userId, AlviVelException.ExternalCode.UserIdCannotBeNull, "userId cannot be empty");
        }

        private void ValidateDogId(Guid dogId)
        {
            ValidateGuid(dogId, AlviVelException.ExternalCode.DogIdCannotBeNull, "dogId cannot be empty");
        }
        
        private void ValidateMonitorId(Guid monitorId)
        {
            ValidateGuid(monitorId, AlviVelException.ExternalCode.MonitorIdCannotBeNull, "monitorId cannot be empty");
        }

        /// <summary>
        /// Rejects only Guid.Empty; any other value, including one the server does not know,
        /// passes.
        /// </summary>
        private void ValidateGuid(Guid guid, AlviVelException.ExternalCode code, string message)
        {
            if (guid != Guid.Empty)
            {
                return;
            }
            
            throw new AlviVelApiServiceException(message, code);
        }

        private void ValidateMonitor(Monitor monitor)
        {
            // The null check comes first so that the id check below never dereferences null.
            if (monitor == null)
            {
                throw new AlviVelApiServiceException("Monitor cannot be null", AlviVelException.ExternalCode.MonitorCannotBeNull);
            }

            ValidateMonitorId(monitor.Id);
        }

        private void ValidateDog(Dog dog)
        {
            // A null dog throws DogCannotBeNull; a dog with an empty Id throws DogIdCannotBeNull
            // from ValidateDogId.
            if (dog == null)
            {
                throw new AlviVelApiServiceException("Dog cannot be null", AlviVelException.ExternalCode.DogCannotBeNull);
            }

            ValidateDogId(dog.Id);
        }

        private void ValidatePassword(string password)
        {
            // Only null and empty are rejected; a whitespace password such as " " passes to the
            // server.
            if (string.IsNullOrEmpty(password))
            {
                throw new AlviVelApiServiceException("Password cannot be empty", AlviVelException.ExternalCode.UserIdCannotBeNull);
            }
        }

        private void ValidateMagicCode(string magicCode)
        {
            // The length must be exactly 5; "1234" and "123456" both throw MagicCodeInvalid.
            if (string.IsNullOrEmpty(magicCode) || magicCode.Length != 5)
            {
                throw new AlviVelApiServiceException("Magic Code is empty or not in the correct format", AlviVelException.ExternalCode.MagicCodeInvalid);
            }
        }

        private void ValidateEmailAddress(string emailAddress)
        {
            // Only checks for '@'; "@" alone passes, while "user.example" throws
            // EmailAddressInvalid.
            if (string.IsNullOrEmpty(emailAddress) || !emailAddress.Contains("@"))
            {
                throw new AlviVelApiServiceException("Email address is empty or not in the correct format", AlviVelException.ExternalCode.EmailAddressInvalid);
            }
        }

        #endregion

        #region resiliency

        /// <summary>
        /// Runs the callback up to RETRY_COUNT + 1 times (3 attempts). Callbacks end a successful
        /// pass by throwing AlviVelResiliencyException, which breaks the loop; without that throw
        /// a successful call would be repeated. HttpRequestException and TaskCanceledException are
        /// logged and retried, and after the last attempt they are swallowed, so the caller sees
        /// its result variable still at its initial value. Any other exception is logged and
        /// rethrown at once with no further attempts.
        /// </summary>
        private async Task Resilient(Func<Task> callback, string operationDescription, bool graceful = true)
        {
            // A null callback returns at once without logging or trying.
            if (callback == null)
            {
                return;
            }

            // graceful only chooses the log text and whether delays are used; every call in this
            // class passes true.
            if (graceful)
            {
                _logger.Log(LogLevel.Debug, this, $"'{operationDescription}' with Resiliency ({RETRY_COUNT} retries and graceful back-off {RETRY_TIME_MODIFIER_MS})");
            }
            else
            {
                _logger.Log(LogLevel.Debug, this, $"'{operationDescription}' with Resiliency ({RETRY_COUNT} retries ONLY)");
            }

            for (var retry = 0; retry <= RETRY_COUNT; retry++)
            {
                _logger.Log(LogLevel.Debug, this, $"Attempt {retry + 1}");
                // The retry > 0 test makes the first attempt run at once; only retries wait.
                if (retry > 0 & graceful)
                {
                    // retry 1 waits 900 ms and retry 2 waits 1800 ms.
                    await Task.Delay((RETRY_TIME_MODIFIER_MS * retry));
                }

                try
                {
                    await callback();
                }
                catch (AlviVelResiliencyException)
                {
                    // Calling to break out of the retry loop
                    break;
                }
                catch (HttpRequestException ex)
                {
                    // Network errors are logged at Debug and the loop continues; after the third
                    // attempt the method returns normally, and the caller's locals keep their
                    // initial values.
                    _logger.Log(LogEntry.Debug(this, LogData.Create(ex, $"HTTP request exception during '{operationDescription}'.")));
                }
                catch (TaskCanceledException ex)
                {
                    // Handled exactly like HttpRequestException: logged at Debug, then the loop
                    // moves on to the next attempt.
                    _logger.Log(LogEntry.Debug(this, LogData.Create(ex, $"Task Cancelled request exception during '{operationDescription}'.")));
                }
                catch (Exception ex)
                {
                    // Anything else, including AlviVelApiServiceException or a
                    // NullReferenceException from the callback, is logged at Error and rethrown
                    // with no further attempts.
                    _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Unexpected exception during '{operationDescription}'.")));
                    throw;
                }
            }
        }
        
        /// <summary>
        /// A single attempt with no delay, used mostly for HEAD checks. It swallows network and
        /// cancellation errors, so the caller's flag keeps its initial value, true in every HEAD
        /// caller here.
        /// </summary>
        private async Task Once(Func<UtcTime, Task>callback, UtcTime serverModified, string operationDescription)
        {
            if (callback == null)
            {
                return;
            }

            try
            {
                // serverModified is passed to the callback unchanged.
                await callback(serverModified);
            }
            catch (AlviVelResiliencyException)
            {
                // Treated as normal completion; none of Once's callbacks here throw it, but it
                // would not be logged as an error.
                _logger.Log(LogLevel.Debug, this, $"Resiliency for request '{operationDescription}' cancelled");
            }
            catch (HttpRequestException ex)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex, $"HTTP request exception during '{operationDescription}'.")));
            }
            catch (TaskCanceledException ex)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex, $"Task Cancelled request exception during '{operationDescription}'.")));
            }
            catch (Exception ex)
            {
                // Other exceptions are logged at Error and rethrown to the caller, as in
                // Resilient.
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Unexpected exception during '{operationDescription}'.")));
                throw;
            }
        }

        private Exception SafeInnerException(Exception ex)
        {
            // A null input is replaced by a new Exception with a fixed message; any other
            // exception is returned unchanged.
            if(ex == null)
            {
                return new Exception("Exception detail was not returned from AlviVel API (InnerException null)");
            }
            return ex;
        }

        #endregion

        #region mobile specific config

        private IAlviVelRestClient PrioritisedClient(AlviVelApiServicePriority priority)
        {
            IAlviVelRestClient result = null;
            // Foreground and Background map to the same client; any other enum value leaves result
            // null.
            switch (priority)
            {
                case AlviVelApiServicePriority.Background:
                case AlviVelApiServicePriority.Foreground:
                    result = _alvivelApiClient;
                    break;
            }
            
            return result;
        }

        private void LoadSettingsAndCreateRestClient()
        {
            // The two ?? throw expressions make a missing API or auth base URL fail here with
            // ConfigSettingNotNull. AcceptLanguage is fixed at build time, so a culture change
            // takes effect only after Clear.
            var settings = new RestClientSettings
            {
                ApiServerBaseUrl = _config.ApiBaseUrl ?? throw new AlviVelException("API URL cannot be null when creating Rest Client(s)", AlviVelException.ExternalCode.ConfigSettingNotNull),
                IdentityServerBaseUrl = _config.AuthBaseUrl ?? throw new AlviVelException("Auth URL cannot be null when creating Rest Client(s)", AlviVelException.ExternalCode.ConfigSettingNotNull),

                //Hardcode these for now
                ClientId = "AlviVelApp",
                Scope = "AlviVelApi offline_access",
                UserAgent = "alvivel-mobile",
                AcceptLanguage = _cultureAccessor.GetCurrentCulture().Name,
                TimeoutMilliseconds = 30000
            };
            // Null access and refresh tokens become empty strings; AuthId and expiry are copied
            // from _state as they are.
            var credentials = new AuthCredentials
            {
                AccessToken = _state.OAuthAccessToken ?? string.Empty,
                AuthId = _state.AuthId,
                AccessTokenExpiryUtc = _state.OAuthAccessTokenExpiry,
                RefreshToken = _state.OAuthRefreshToken ?? string.Empty
            };

            // The old client is replaced; the new one carries the UserAgent suffix that
            // CreateApiClient appends.
            _alvivelApiClient = CreateApiClient(credentials, settings);
        }

        /// <summary>
        /// Overridable so another client can be supplied. It mutates the passed settings, adding
        /// the platform and app version to UserAgent; for example, "alvivel-mobile" on Android
        /// becomes "alvivel-mobile-android-&lt;version&gt;".
        /// </summary>
        protected virtual IAlviVelRestClient CreateApiClient(AuthCredentials credentials, RestClientSettings settings)
        {
            settings.UserAgent = $"{settings.UserAgent}-{Device.RuntimePlatform.ToLower()}-{_version.CurrentVersion}";
            var restClient = new AlviVelRestClient(credentials, settings, _logger, _timeNow);
            // Initialise runs before the credentials handler is attached, so an update raised
            // during Initialise would not reach _state.
            restClient.Initialise();
            
            // Keeps _state in step with refreshed tokens, so a later Clear rebuilds the client
            // with the current tokens.
            restClient.AuthCredentialsUpdated += HandleAuthCredentialsUpdated;
            return restClient;
        }

        private void HandleAuthCredentialsUpdated(object sender, IAuthCredentials credentials)
        {
            // Copies the access token, its expiry and the refresh token; AuthId in _state is not
            // written back.
            _state.OAuthAccessToken = credentials.AccessToken;
            _state.OAuthAccessTokenExpiry = credentials.AccessTokenExpiryUtc;
            _state.OAuthRefreshToken = credentials.RefreshToken;
        }

        #endregion
    }
}
