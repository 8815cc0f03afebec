/*
 * Wraps an HTTP client to call a REST server's settings, user, dog, breed, activity, step-block,
 * contract, monitor, share and trace-event endpoints, returning Result values. Each public method
 * first rejects null reference arguments. It then interpolates ids and query values into a
 * relative Uri, wraps that in a Resource carrying the caller's credentials, and sends it with the
 * matching verb. Request objects go out as JSON through the injected serialiser. GET, POST, PUT
 * and DELETE replies pass through HandleResponse, which maps status codes to failures or
 * exceptions and deserialises successful bodies; HEAD replies go through HandleHeadResponse. The
 * only state is the two readonly dependencies set in the constructor, so calls need no particular
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Error;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;
using static AlviVel.Maybe.MaybeConversions;
using Errors = AlviVel.Common.Error.Errors;

namespace AlviVel.Common.Client.API
{
    /// <summary>
    /// Intended to provide an interface to bridge the gap between the new http client and the 'legacy' one. Use when making calls to controllers
    /// in the legacy namespace or which do not use system time in the data passed in.
    /// </summary>
    public class LegacyApi: IResultAlviVelApi
    {
        /// <summary>
        /// Carries every request this class makes. It is set once in the constructor and never
        /// reassigned, so one instance serves any number of calls.
        /// </summary>
        private readonly IAlviVelHttpClient _httpClient;
        /// <summary>
        /// Serves both directions: it turns request objects into JSON bodies and turns successful
        /// response text back into typed values, so the same settings govern both.
        /// </summary>
        private readonly ISerialisation _serialisation;

        /// <summary>
        /// Both dependencies are required. A null for either fails construction with
        /// ArgumentNullException rather than failing later inside a request.
        /// </summary>
        public LegacyApi(IAlviVelHttpClient httpClient, ISerialisation serialisation)
        {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _serialisation = serialisation ?? throw new ArgumentNullException(nameof(serialisation));
        }

        #region Settings

        /// <summary>
        /// Anonymous overload. It passes Nothing, so GetSettingsInner builds a plain Resource with
        /// no credentials attached.
        /// </summary>
        public async Task<Result<Dictionary<string, string>>> GetSettings() => await GetSettingsInner(Maybe<IHttpAuthCredentials>.Nothing);

        /// <summary>
        /// A null here is rejected rather than treated as "no credentials"; callers wanting an
        /// anonymous request use the parameterless overload.
        /// </summary>
        public async Task<Result<Dictionary<string, string>>> GetSettings(IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            return await GetSettingsInner(credentials.ToMaybe());
        }

        /// <summary>
        /// Shared by both GetSettings overloads so the endpoint and response handling live in one
        /// place. A successful body is decoded as a flat string-to-string dictionary.
        /// </summary>
        private async Task<Result<Dictionary<string, string>>> GetSettingsInner( Maybe<IHttpAuthCredentials> credentials)
        {
            var endpoint = new Uri("/Settings", UriKind.Relative);
            // Chooses an authenticated or a plain resource depending on whether the Maybe holds a
            // value. This is the only request in the class that can go out without credentials.
            var resource = credentials.HasValue ? Resource.ForHttpAuthCredentials(endpoint, credentials.Value) : new Resource(endpoint);
            var settingsResponse = await _httpClient.Get(resource);
            return HandleResponse<Dictionary<string, string>>(settingsResponse);
        }

        #endregion

        #region Users

        /// <summary>
        /// GET of one user. The Guid is interpolated into the path with its default hyphenated
        /// ToString, and the reply is decoded as a User. A 404 comes back as an IdNotFound failure
        /// rather than an exception.
        /// </summary>
        public async Task<Result<User>> GetUser(Guid id, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{id}/", UriKind.Relative);
            var userResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<User>(userResponse);
        }
        /// <summary>
        /// Conditional HEAD on the same path as GetUser. It bypasses HandleResponse, so the boolean
        /// and any failure come entirely from the HeadResult's own conversion.
        /// </summary>
        public async Task<Result<bool>> HeadUser(Guid id, UtcTime ifModifiedSince, IHttpAuthCredentials credentials)
        {
            // UtcTime is checked like any reference argument, before the resource is built, so a
            // null never reaches the ToString call below.
            if (ifModifiedSince == null) throw new ArgumentNullException(nameof(ifModifiedSince));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            // If-Modified-Since is the standard HTTP conditional request header. Its value is the
            // timestamp formatted by UtcTime.ToString with the "R" specifier, added to the
            // authenticated resource through WithHeader.
            var resource = Resource.ForHttpAuthCredentials(new Uri($"/Users/{id}/", UriKind.Relative), credentials).WithHeader("If-Modified-Since", ifModifiedSince.ToString("R"));

            var headResult = await _httpClient.Head(resource);
            return HandleHeadResponse(headResult);
        }

        /// <summary>
        /// PUT of the whole User, serialised as JSON, to the user's path. The returned User is
        /// decoded from the server's reply body, not copied from the argument.
        /// </summary>
        public async Task<Result<User>> UpdateUser(Guid id, User user, IHttpAuthCredentials credentials)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{id}/", UriKind.Relative);
            var userResponse = await _httpClient.Put(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(user, _serialisation));

            return HandleResponse<User>(userResponse);
        }

        /// <summary>
        /// Both arguments are validated before the NotImplementedException, so a null argument
        /// still surfaces as ArgumentNullException.
        /// </summary>
        public Task<Result<IEnumerable<User>>> GetUsers(string email, IHttpAuthCredentials credentials)
        {
            if (email == null) throw new ArgumentNullException(nameof(email));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            throw new NotImplementedException();
        }

        /// <summary>
        /// POST to the users collection with no id in the path. The created user is read back from
        /// the reply, which HandleResponse accepts with status 200, 201 or 202.
        /// </summary>
        public async Task<Result<User>> CreateUser(User user, IHttpAuthCredentials credentials)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri("/Users/", UriKind.Relative);
            var userResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(user, _serialisation));

            return HandleResponse<User>(userResponse);
        }

        #endregion

        #region Dogs
        /// <summary>
        /// Conditional HEAD on a user's dog collection, built the same way as HeadUser but with the
        /// Dogs segment appended.
        /// </summary>
        public async Task<Result<bool>> HeadAllDogs(Guid userId, UtcTime ifModifiedSince, IHttpAuthCredentials credentials)
        {
            if (ifModifiedSince == null) throw new ArgumentNullException(nameof(ifModifiedSince));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var resource = Resource.ForHttpAuthCredentials(new Uri($"/Users/{userId}/Dogs/", UriKind.Relative), credentials).WithHeader("If-Modified-Since", ifModifiedSince.ToString("R"));

            var headResult = await _httpClient.Head(resource);
            return HandleHeadResponse(headResult);
        }
        /// <summary>
        /// GET of one dog addressed by both owner and dog id; a 404 maps to IdNotFound and a 403 to
        /// UserForbidden.
        /// </summary>
        public async Task<Result<Dog>> GetDog(Guid userId, Guid dogId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}", UriKind.Relative);
            var dogResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));

            return HandleResponse<Dog>(dogResponse);
        }

        /// <summary>
        /// The credentials are checked before the NotImplementedException, so a null argument
        /// surfaces as ArgumentNullException.
        /// </summary>
        public Task<Result<string>> GetDogName(Guid id, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            throw new NotImplementedException();
        }

        /// <summary>
        /// Conditional HEAD on a single dog's path, with the same header handling as the other Head
        /// methods.
        /// </summary>
        public async Task<Result<bool>> HeadDog(Guid userId, Guid dogId, UtcTime ifModifiedSince, IHttpAuthCredentials credentials)
        {
            if (ifModifiedSince == null) throw new ArgumentNullException(nameof(ifModifiedSince));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var resource = Resource.ForHttpAuthCredentials(new Uri($"/Users/{userId}/Dogs/{dogId}/", UriKind.Relative), credentials).WithHeader("If-Modified-Since", ifModifiedSince.ToString("R"));

            var headResult = await _httpClient.Head(resource);
            return HandleHeadResponse(headResult);
        }

        /// <summary>
        /// PUT of the serialised Dog to its nested path. The updated dog is decoded from the reply
        /// body.
        /// </summary>
        public async Task<Result<Dog>> UpdateDog(Guid userId, Guid dogId, Dog dog, IHttpAuthCredentials credentials)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}", UriKind.Relative);
            var dogResponse = await _httpClient.Put(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(dog, _serialisation));

            return HandleResponse<Dog>(dogResponse);
        }

        /// <summary>
        /// DELETE of a membership nested under the dog. The reply is decoded as a Dog, so the
        /// server must answer 200, 201 or 202 with a body. A 204 No Content is outside the accepted
        /// set and ends in the unhandled-status exception.
        /// </summary>
        public async Task<Result<Dog>> RemoveMembership(Guid userId, Guid dogId, Guid membershipId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Membership/{membershipId}", UriKind.Relative);
            var dogResponse = await _httpClient.Delete(Resource.ForHttpAuthCredentials(endpoint, credentials));

            return HandleResponse<Dog>(dogResponse);
        }

        /// <summary>
        /// POST of a new dog under the given user. A 409 Conflict reply becomes an UnableToCreate
        /// failure rather than an exception.
        /// </summary>
        public async Task<Result<Dog>> CreateDog(Guid userId, Dog dog, IHttpAuthCredentials credentials)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/", UriKind.Relative);
            var dogResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(dog, _serialisation));

            return HandleResponse<Dog>(dogResponse);
        }

        /// <summary>
        /// Uploads a photo and returns the dog decoded from the reply. The content type is fixed to
        /// image/jpeg whatever the stream holds. The stream is never disposed here, so the caller
        /// owns it and must keep it open until the awaited call completes.
        /// </summary>
        public async Task<Result<Dog>> PostDogPhoto(Guid userId, Guid dogId, FileStream photoStream, IHttpAuthCredentials credentials)
        {
            if (photoStream == null) throw new ArgumentNullException(nameof(photoStream));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Photos", UriKind.Relative);
            var dogResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), ImageContentBody.From("image/jpeg", photoStream, multiPartData: false));

            return HandleResponse<Dog>(dogResponse);
        }

        /// <summary>
        /// GET of every dog for a user, decoded as IEnumerable&lt;Dog&gt;. The element type depends
        /// on the serialiser's handling of that interface.
        /// </summary>
        public async Task<Result<IEnumerable<Dog>>> GetAllDogs(Guid userId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/", UriKind.Relative);
            var dogResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));

            return HandleResponse<IEnumerable<Dog>>(dogResponse);
        }

        #endregion

        #region DogBreeds

        /// <summary>
        /// GET of the breed list. It still requires credentials even though the path carries no
        /// user id.
        /// </summary>
        public async Task<Result<IEnumerable<DogBreed>>> GetAllBreeds(IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/DogBreeds", UriKind.Relative);
            var dogBreedResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<IEnumerable<DogBreed>>(dogBreedResponse);
        }
        /// <summary>
        /// GET of one breed by id, decoded as DogBreed.
        /// </summary>
        public async Task<Result<DogBreed>> GetBreed(Guid id, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/DogBreeds/{id}/", UriKind.Relative);
            var dogBreedResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));

            return HandleResponse<DogBreed>(dogBreedResponse);
        }
        #endregion

        #region Activity
        /// <summary>
        /// GET of a dog's activity months, decoded into a concrete List.
        /// </summary>
        public async Task<Result<List<ActivityMonth>>> GetActivityMonths(Guid userId, Guid dogId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Activity", UriKind.Relative);
            var activityResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<List<ActivityMonth>>(activityResponse);
        }

        /// <summary>
        /// Conditional HEAD on the same Activity path as GetActivityMonths, so callers can check
        /// for changes before fetching the months.
        /// </summary>
        public async Task<Result<bool>> HeadActivityMonths(Guid userId, Guid dogId, UtcTime ifModifiedSince, IHttpAuthCredentials credentials)
        {
            if (ifModifiedSince == null) throw new ArgumentNullException(nameof(ifModifiedSince));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var resource = Resource.ForHttpAuthCredentials(new Uri($"/Users/{userId}/Dogs/{dogId}/Activity", UriKind.Relative), credentials).WithHeader("If-Modified-Since", ifModifiedSince.ToString("R"));

            var headResult = await _httpClient.Head(resource);
            return HandleHeadResponse(headResult);
        }

        /// <summary>
        /// The month goes into the path through an explicit "yyyy-MM-dd" pattern: four-digit year,
        /// then two-digit month and day joined by hyphens. The Date's default string form is not
        /// used.
        /// </summary>
        public async Task<Result<List<ActivityDay>>> GetActivityDaysForMonth(Guid userId, Guid dogId, Date month, IHttpAuthCredentials credentials)
        {
            if (month == null) throw new ArgumentNullException(nameof(month));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            
            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Activity/{month.ToString("yyyy-MM-dd")}", UriKind.Relative);
            var activityResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<List<ActivityDay>>(activityResponse);
        }

        /// <summary>
        /// Conditional HEAD for one month's activity days. Here the month is interpolated through
        /// Date's own ToString.
        /// </summary>
        public async Task<Result<bool>> HeadActivityDaysForMonth(Guid userId, Guid dogId, Date month, UtcTime ifModifiedSince, IHttpAuthCredentials credentials)
        {
            if (month == null) throw new ArgumentNullException(nameof(month));
            if (ifModifiedSince == null) throw new ArgumentNullException(nameof(ifModifiedSince));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var resource = Resource.ForHttpAuthCredentials(new Uri($"/Users/{userId}/Dogs/{dogId}/Activity/{month}", UriKind.Relative), credentials).WithHeader("If-Modified-Since", ifModifiedSince.ToString("R"));

            var headResult = await _httpClient.Head(resource);
            return HandleHeadResponse(headResult);
        }

        /// <summary>
        /// The date range travels in the query string. Each Date is inserted through its own
        /// ToString, and no further encoding is applied by this code.
        /// </summary>
        public async Task<Result<List<ActivityDay>>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate, IHttpAuthCredentials credentials)
        {
            if (startDate == null) throw new ArgumentNullException(nameof(startDate));
            if (endDate == null) throw new ArgumentNullException(nameof(endDate));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Activity/Days?startDate={startDate}&endDate={endDate}", UriKind.Relative);
            var activityResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<List<ActivityDay>>(activityResponse);
        }

        /// <summary>
        /// Conditional HEAD over the same Days query as GetActivityDays, with all three time values
        /// null-checked first.
        /// </summary>
        public async Task<Result<bool>> HeadActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate, UtcTime ifModifiedSince, IHttpAuthCredentials credentials)
        {
            if (startDate == null) throw new ArgumentNullException(nameof(startDate));
            if (endDate == null) throw new ArgumentNullException(nameof(endDate));
            if (ifModifiedSince == null) throw new ArgumentNullException(nameof(ifModifiedSince));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var resource = Resource.ForHttpAuthCredentials(new Uri($"/Users/{userId}/Dogs/{dogId}/Activity/Days?startDate={startDate}&endDate={endDate}", UriKind.Relative), credentials).WithHeader("If-Modified-Since", ifModifiedSince.ToString("R"));

            var headResult = await _httpClient.Head(resource);
            return HandleHeadResponse(headResult);
        }


        /// <summary>
        /// The UtcTime bounds are interpolated into the query through UtcTime's default ToString,
        /// unlike the header in the Head methods, which uses the "R" specifier.
        /// </summary>
        public async Task<Result<List<ActivityBlock>>> GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime, IHttpAuthCredentials credentials)
        {
            if (startTime == null) throw new ArgumentNullException(nameof(startTime));
            if (endTime == null) throw new ArgumentNullException(nameof(endTime));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            
            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Activity/Blocks?startTime={startTime}&endTime={endTime}", UriKind.Relative);
            var activityResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
           return HandleResponse<List<ActivityBlock>>(activityResponse);
        }

        /// <summary>
        /// Same query shape as GetActivityBlocks but against the AverageBlocks path. The reply is
        /// decoded into the same ActivityBlock list type.
        /// </summary>
        public async Task<Result<List<ActivityBlock>>> GetAverageActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime, IHttpAuthCredentials credentials)
        {
            if (startTime == null) throw new ArgumentNullException(nameof(startTime));
            if (endTime == null) throw new ArgumentNullException(nameof(endTime));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Activity/AverageBlocks?startTime={startTime}&endTime={endTime}", UriKind.Relative);
            var activityResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<List<ActivityBlock>>(activityResponse);
        }

        #endregion

        #region StepBlocks

        /// <summary>
        /// GET of step blocks for a time window, with the same startTime and endTime query
        /// parameters as the activity block calls, decoded as StepBlockDto items.
        /// </summary>
        public async Task<Result<List<StepBlockDto>>> GetStepBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime, IHttpAuthCredentials credentials)
        {
            if (startTime == null) throw new ArgumentNullException(nameof(startTime));
            if (endTime == null) throw new ArgumentNullException(nameof(endTime));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Activity/StepBlocks?startTime={startTime}&endTime={endTime}", UriKind.Relative);
            var activityResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<List<StepBlockDto>>(activityResponse);
        }
        #endregion

        #region Contracts

        /// <summary>
        /// GET of every contract. No user id is involved, so access depends only on the
        /// credentials.
        /// </summary>
        public async Task<Result<List<Contract>>> GetAllContracts(IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Contracts", UriKind.Relative);
            var contractsResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<List<Contract>>(contractsResponse);
        }
        /// <summary>
        /// GET of one contract by id; a 404 maps to IdNotFound.
        /// </summary>
        public async Task<Result<Contract>> GetContract(Guid id, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Contracts/{id}", UriKind.Relative);
            var contractsResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<Contract>(contractsResponse);
        }

        /// <summary>
        /// POST of a new contract as JSON; a 409 reply becomes UnableToCreate.
        /// </summary>
        public async Task<Result<Contract>> CreateContract(Contract contract, IHttpAuthCredentials credentials)
        {
            if (contract == null) throw new ArgumentNullException(nameof(contract));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri("/Contracts/", UriKind.Relative);
            var dogResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(contract, _serialisation));

            return HandleResponse<Contract>(dogResponse);
        }

        /// <summary>
        /// POST of a claim under the given contract. The reply is decoded as the created
        /// ContractClaim.
        /// </summary>
        public async Task<Result<ContractClaim>> CreateContractClaim(Guid contractId, ContractClaim contractClaim, IHttpAuthCredentials credentials)
        {
            if (contractClaim == null) throw new ArgumentNullException(nameof(contractClaim));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Contracts/{contractId}/Claims", UriKind.Relative);
            var dogResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(contractClaim, _serialisation));

            return HandleResponse<ContractClaim>(dogResponse);
        }

        /// <summary>
        /// GET of one claim addressed by contract and claim id.
        /// </summary>
        public async Task<Result<ContractClaim>> GetContractClaim(Guid contractId, Guid claimId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Contracts/{contractId}/Claims/{claimId}", UriKind.Relative);
            var claimResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));

            return HandleResponse<ContractClaim>(claimResponse);
        }

        /// <summary>
        /// Links a claim to a user and dog. Both of those ids go in the query string and the body
        /// is JSON.Empty, so the target path matches GetContractClaim but uses POST.
        /// </summary>
        public async Task<Result<ContractClaim>> ConnectContractClaim(Guid contractId, Guid claimId, Guid userId, Guid dogId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Contracts/{contractId}/Claims/{claimId}?userId={userId}&dogId={dogId}", UriKind.Relative);
            var claimResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.Empty);

            return HandleResponse<ContractClaim>(claimResponse);
        }


        #endregion

        #region Monitors

        /// <summary>
        /// GET of a monitor scoped under a user, decoded as Monitor.
        /// </summary>
        public async Task<Result<Monitor>> GetMonitor(Guid userId, Guid monitorId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Monitors/{monitorId}", UriKind.Relative);
            var monitorResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));

            return HandleResponse<Monitor>(monitorResponse);
        }

        /// <summary>
        /// Monitors are created at a top-level path with no user or dog id, unlike the lookup in
        /// GetMonitor.
        /// </summary>
        public async Task<Result<Monitor>> CreateMonitor(Monitor monitor, IHttpAuthCredentials credentials)
        {
            if (monitor == null) throw new ArgumentNullException(nameof(monitor));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Monitors/", UriKind.Relative);
            var monitorResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(monitor, _serialisation));

            return HandleResponse<Monitor>(monitorResponse);
        }

        /// <summary>
        /// POST with an empty JSON body to the dog's monitor path. The reply is the updated Dog,
        /// not the Monitor.
        /// </summary>
        public async Task<Result<Dog>> AttachMonitor(Guid userId, Guid dogId, Guid monitorId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Monitors/{monitorId}", UriKind.Relative);
            var monitorResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.Empty);

            return HandleResponse<Dog>(monitorResponse);
        }

        /// <summary>
        /// Same path as AttachMonitor, but sent with PUT; only the verb separates the two
        /// operations.
        /// </summary>
        public async Task<Result<Dog>> ReplaceMonitor(Guid userId, Guid dogId, Guid monitorId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Monitors/{monitorId}", UriKind.Relative);
            var monitorResponse = await _httpClient.Put(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.Empty);

            return HandleResponse<Dog>(monitorResponse);
        }

        /// <summary>
        /// DELETE on the same dog-monitor path. Like RemoveMembership, it relies on the server
        /// returning the Dog in a 200, 201 or 202 body.
        /// </summary>
        public async Task<Result<Dog>> RemoveMonitor(Guid userId, Guid dogId, Guid monitorId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Monitors/{monitorId}", UriKind.Relative);
            var monitorResponse = await _httpClient.Delete(Resource.ForHttpAuthCredentials(endpoint, credentials));

            return HandleResponse<Dog>(monitorResponse);
        }

        #endregion

        #region Dog Shares
        /// <summary>
        /// Shares a dog by POSTing the LegacyEmail object as JSON to the dog's Shares collection.
        /// The updated Dog is returned.
        /// </summary>
        public async Task<Result<Dog>> ShareDog(Guid userId, Guid dogId, LegacyEmail email, IHttpAuthCredentials credentials)
        {
            if (email == null) throw new ArgumentNullException(nameof(email));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Shares/", UriKind.Relative);
            var shareResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(email, _serialisation));
            return HandleResponse<Dog>(shareResponse);
        }

        /// <summary>
        /// GET on the Shares path, decoded as a plain list of strings.
        /// </summary>
        public async Task<Result<List<string>>> GetCoOwners(Guid userId, Guid dogId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Dogs/{dogId}/Shares", UriKind.Relative);
            var coOwnerResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<List<string>>(coOwnerResponse);
        }
        #endregion

        #region Traces
        /// <summary>
        /// POST of one trace event for a user. The stored event is decoded from the reply.
        /// </summary>
        public async Task<Result<UserTraceEvent>> PostTraceEvent(Guid userId, UserTraceEvent userTraceEvent, IHttpAuthCredentials credentials)
        {
            if (userTraceEvent == null) throw new ArgumentNullException(nameof(userTraceEvent));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Events", UriKind.Relative);
            var eventResponse = await _httpClient.Post(Resource.ForHttpAuthCredentials(endpoint, credentials), JsonBody.From(userTraceEvent, _serialisation));
            return HandleResponse<UserTraceEvent>(eventResponse);
        }

        /// <summary>
        /// GET on the same Events path used by PostTraceEvent, returning every event as a list.
        /// </summary>
        public async Task<Result<List<UserTraceEvent>>> GetTraceEvents(Guid userId, IHttpAuthCredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var endpoint = new Uri($"/Users/{userId}/Events", UriKind.Relative);
            var eventResponse = await _httpClient.Get(Resource.ForHttpAuthCredentials(endpoint, credentials));
            return HandleResponse<List<UserTraceEvent>>(eventResponse);
        }
        #endregion

        /// <summary>
        /// HEAD replies have no body to deserialise, so they skip HandleResponse and rely on
        /// HeadResult's own conversion to a boolean Result.
        /// </summary>
        private static Result<bool> HandleHeadResponse(HeadResult headResult)
        {
            return headResult.ToResult();
        }

        /// <summary>
        /// Turns a raw HttpResult into a typed Result for every non-HEAD call. Mapped error
        /// statuses become Failure values, other statuses throw, and an accepted status with a body
        /// is deserialised into T.
        /// </summary>
        private Result<T> HandleResponse<T>(HttpResult httpResult)
        {
            // Only 200 OK, 201 Created and 202 Accepted count as success. Every other code,
            // including other 2xx codes such as 204, goes through the mapping below.
            if (httpResult.StatusCode != HttpStatusCode.OK && httpResult.StatusCode != HttpStatusCode.Created && httpResult.StatusCode != HttpStatusCode.Accepted)
            {
                // 409 Conflict maps to UnableToCreate, whichever verb produced it.
                if (httpResult.StatusCode == HttpStatusCode.Conflict)
                {
                    return Result<T>.Failure(Errors.ApiErrors.UnableToCreate);
                }

                // 404 maps to IdNotFound, so a missing user, dog, contract or claim comes back as
                // a failure value instead of an exception.
                if (httpResult.StatusCode == HttpStatusCode.NotFound)
                {
                    return Result<T>.Failure(Errors.ApiErrors.IdNotFound);
                }

                // 401 and 403 map to separate errors, letting callers tell missing or invalid
                // credentials apart from access refused.
                if (httpResult.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return Result<T>.Failure(Errors.ApiErrors.UserNotAuthorised);
                }

                if (httpResult.StatusCode == HttpStatusCode.Forbidden)
                {
                    return Result<T>.Failure(Errors.ApiErrors.UserForbidden);
                }

                // 503 and 504 also map to failures, so callers can treat an unavailable or
                // timed-out server as a normal failure result.
                if (httpResult.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    return Result<T>.Failure(Errors.ApiErrors.ApiUnavailable);
                }

                if (httpResult.StatusCode == HttpStatusCode.GatewayTimeout)
                {
                    return Result<T>.Failure(Errors.ApiErrors.ApiTimeout);
                }

                // A 400 has no error mapping and throws, so callers must catch it instead of
                // inspecting the Result.
                if (httpResult.StatusCode == HttpStatusCode.BadRequest)
                {
                    throw new Exception("Bad request without mapping to error definition");
                }

                // Any remaining code throws, with the enum name interpolated into the message. For
                // example, a 500 reply produces "Unhandled Http Status code: InternalServerError
                // ".
                throw new Exception($"Unhandled Http Status code: {httpResult.StatusCode} ");
            }

            // An accepted status with no data throws InvalidOperationException. A 201 with an
            // empty body is therefore an exception, not a Success holding a default value.
            if (!httpResult.Data.HasValue) throw new InvalidOperationException("No content in an ok response");
            // The body is read as a string and handed to the injected serialiser. Any exception it
            // throws for malformed JSON or a mismatched type propagates out of the calling method.
            return Result<T>.Success(_serialisation.Deserialise<T>(httpResult.ContentAsString()));
        }
    }
}
