/*
 * Exposes the backend's breed, user, dog, settings, diagnostics, monitor, activity, contract and
 * analytics endpoints as virtual async methods. Each method hands a lambda over the injected base
 * API to one request handler. Every non-Head call goes through CallBaseApi and returns an
 * AlviVelApiResponse, and every Head call goes through CallHeadBaseApi with an optional
 * ifModifiedSince time formatted with the "R" pattern. The constructor builds the handler once
 * from the logger, and all calls share it. Only the GetUsersLastSyncNDaysBefore overload without a
 * time reads the clock, and only GetDogPhoto post-processes the handler's result itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;
using System.IO;
using Date = AlviVel.Common.Time.Date;

namespace AlviVel.Common.Legacy.Client.API
{
    /// <summary>
    /// Thin async wrapper over the Refit-generated base API. Every Get/Create/Update/Delete call is
    /// routed through the request handler so callers receive a uniform AlviVelApiResponse instead
    /// of raw HTTP exceptions, and every Head call returns a HeadResponse for cheap change
    /// detection. Members are virtual so tests can override individual calls.
    /// </summary>
    public class AlviVelApi : IAlviVelApi
    {
        /// <summary>
        /// Target of every lambda below; this class adds no HTTP logic of its own on top of it.
        /// </summary>
        private readonly IAlviVelBaseApi _baseApi;
        private readonly ILogger _logger;
        /// <summary>
        /// Clock read only by the GetUsersLastSyncNDaysBefore overload that takes no time, so tests
        /// can fix "now" by injecting their own ITimeNow.
        /// </summary>
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Built from the logger in the constructor rather than injected, so changing how failures
        /// or Head results are mapped means changing that handler type, not this class.
        /// </summary>
        private readonly AlviVelApiRequestHandler _requestHandler;

        public AlviVelApi(IAlviVelBaseApi baseApi, ILogger logger, ITimeNow timeNow)
        {
            _baseApi = baseApi;
            _logger = logger;
            _timeNow = timeNow;
            _requestHandler = new AlviVelApiRequestHandler(_logger);
        }

        #region Dog Breed API

        /// <summary>
        /// The base call is passed as an unevaluated lambda, so the request starts only when the
        /// handler invokes it and the handler wraps the whole call; the same pattern holds for
        /// every method below.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<DogBreed>>> GetAllDogBreeds()
        {
            return await _requestHandler
                .CallBaseApi(() => _baseApi.GetAllDogBreeds());
        }

        public virtual async Task<HeadResponse> HeadAllDogBreeds(UtcTime ifModifiedSince = null)
        {
            // With no time given, ifModifiedSince?.ToString("R") yields null, so the base call
            // receives no date string; with a time, it receives that instant in the "R" format.
            return await _requestHandler
                .CallHeadBaseApi(() => _baseApi.HeadAllDogBreeds(ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> GetDogBreed(Guid Id)
        {
            // The parameter is named Id here and id in HeadDogBreed; both pass the same Guid
            // straight through.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetDogBreed(Id));
        }

        public virtual async Task<HeadResponse> HeadDogBreed(Guid id, UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(
                () => _baseApi.HeadDogBreed(id, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> CreateDogBreed(DogBreed dogBreed)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateDogBreed(dogBreed));
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> UpdateDogBreed(Guid Id, DogBreed dogBreed)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.UpdateDogBreed(Id, dogBreed));
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> DeleteDogBreed(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.DeleteDogBreed(Id));
        }

        #endregion

        #region User API

        public virtual async Task<AlviVelApiResponse<User>> GetUser(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetUser(Id));
        }

        public virtual async Task<HeadResponse> HeadUser(Guid Id, UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadUser(Id, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<User>> UpdateUser(Guid Id, User user)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.UpdateUser(Id, user));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<User>>> GetUsers(string emailQuery)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetUsers(emailQuery));
        }

        /// <summary>
        /// The two HeadUsers overloads share one base endpoint that takes both an email query and a
        /// day count; each overload fills one and sets the other to a fixed value.
        /// </summary>
        public virtual async Task<HeadResponse> HeadUsers(string emailQuery, DateTime? ifModifiedSince = null)
        {
            // The day count is fixed at -1 here, and the email query goes through unchanged,
            // possibly null. Unlike most Head methods, the time is a nullable DateTime, formatted
            // with DateTime's "R" pattern.
            return await _requestHandler
                .CallHeadBaseApi(() => _baseApi.HeadUsers(emailQuery, -1, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<UserDog>>> GetUsersLastSyncNDaysBefore(
            int daysSinceLastSync)
        {
            // _timeNow.UtcNow is read inside the lambda, so the reference time is taken when the
            // handler invokes the call, not when this method is entered.
            return await _requestHandler.CallBaseApi(
                () => _baseApi.GetUsersLastSyncNDaysBefore(daysSinceLastSync, _timeNow.UtcNow));
        }

        /// <summary>
        /// Same query as above, but the caller supplies the reference time, which gives repeatable
        /// results regardless of the injected clock.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<UserDog>>> GetUsersLastSyncNDaysBefore(
            int daysSinceLastSync, UtcTime timeBefore)
        {
            return await _requestHandler.CallBaseApi(
                () => _baseApi.GetUsersLastSyncNDaysBefore(daysSinceLastSync, timeBefore));
        }

        public virtual async Task<HeadResponse> HeadUsers(int daysSinceLastSync, DateTime? ifModifiedSince = null)
        {
            // Mirror of the email overload: the email query is null and the day count is passed
            // through.
            return await _requestHandler
                .CallHeadBaseApi(() => _baseApi.HeadUsers(null, daysSinceLastSync, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<User>> CreateUser(User user)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateUser(user));
        }

        public virtual async Task<AlviVelApiResponse<User>> DeleteUser(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.DeleteUser(Id));
        }

        #endregion

        #region Dog API

        public virtual async Task<AlviVelApiResponse<IEnumerable<Dog>>> GetAllDogs(Guid UserId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetAllDogs(UserId));
        }

        public virtual async Task<HeadResponse> HeadAllDogs(Guid userId, UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(
                () => _baseApi.HeadAllDogs(userId, ifModifiedSince?.ToString("R")));
        }

        /// <summary>
        /// A dog is addressed under its user, so both ids must match on the backend; GetDogName
        /// below needs only the dog id.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<Dog>> GetDog(Guid UserId, Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetDog(UserId, Id));
        }

        public virtual async Task<AlviVelApiResponse<string>> GetDogName(Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetDogName(Id));
        }

        /// <summary>
        /// Unlike the other single-item Head methods, ifModifiedSince has no default here, so
        /// callers must pass a value explicitly, even if it is null.
        /// </summary>
        public virtual async Task<HeadResponse> HeadDog(Guid userId, Guid id, UtcTime ifModifiedSince)
        {
            return await _requestHandler.CallHeadBaseApi(
                () => _baseApi.HeadDog(userId, id, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> UpdateDog(Guid UserId, Guid Id, Dog dog)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.UpdateDog(UserId, Id, dog));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> CreateDog(Guid UserId, Dog dog)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateDog(UserId, dog));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> DeleteDog(Guid UserId, Guid Id)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.DeleteDog(UserId, Id));
        }

        public virtual async Task<AlviVelApiResponse<List<string>>> GetCoOwners(Guid userId, Guid dogId)
        {
            // The generic argument is given explicitly, so the response is typed as List<string>.
            return await _requestHandler.CallBaseApi<List<string>>(() => _baseApi.GetCoOwners(userId, dogId));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> ShareDog(Guid userId, Guid dogId, LegacyEmail email)
        {
            // The address goes as a LegacyEmail object; ShareDogObsolete below sends a bare string
            // to a separate base endpoint.
            return await _requestHandler.CallBaseApi(() => _baseApi.ShareDog(userId, dogId, email));
        }

        /// <summary>
        /// Calls to this method raise a compiler warning because of the attribute, but it still
        /// works and routes to its own base method.
        /// </summary>
        [Obsolete("Old endpoint for old apps only")]
        public virtual async Task<AlviVelApiResponse<Dog>> ShareDogObsolete(Guid userId, Guid dogId, string email)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.ShareDogObsolete(userId, dogId, email));
        }

        /// <summary>
        /// Attach, replace and remove monitor, and remove membership, all take (user, dog, target
        /// id) and return the updated Dog rather than the monitor or membership.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<Dog>> AttachMonitor(Guid userId, Guid dogId, Guid monitorId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.AttachMonitor(userId, dogId, monitorId));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> ReplaceMonitor(Guid userId, Guid dogId, Guid monitorId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.ReplaceMonitor(userId, dogId, monitorId));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> RemoveMonitor(Guid userId, Guid dogId, Guid monitorId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.RemoveMonitor(userId, dogId, monitorId));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> RemoveMembership(Guid userId, Guid dogId, Guid membershipId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.RemoveMembership(userId, dogId, membershipId));
        }

        /// <summary>
        /// The stream goes to the base API unchanged and is not disposed here, so the caller owns
        /// it and must keep it readable until the returned task completes.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<Dog>> UploadDogPhoto(Guid userId, Guid dogId, Stream stream)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.UploadDogPhoto(userId, dogId, stream));
        }

        public virtual async Task<AlviVelApiResponse<Stream>> GetDogPhoto(Guid userId, Guid dogId, Guid photoId)
        {
            // Here the handler wraps the raw base result, and its Content is read as HTTP content
            // rather than returned as a typed object.
            var res = await _requestHandler.CallBaseApi(() => _baseApi.GetDogPhoto(userId, dogId, photoId));

            // A null response or null Content becomes a NoContent error, whatever code the handler
            // itself reported.
            if (res?.Content == null)
            {
                return AlviVelApiResponse<Stream>.Error(ApiCode.NoContent);
            }

            // The stream is returned open and undisposed; the caller is responsible for reading
            // and disposing it.
            var content = await res.Content.ReadAsStreamAsync();
            return AlviVelApiResponse<Stream>.Ok(content);
        }

        #endregion

        #region Settings API

        public virtual async Task<AlviVelApiResponse<Dictionary<string, string>>> GetSettings()
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetSettings());
        }

        public virtual async Task<HeadResponse> HeadSettings(UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(
                () => _baseApi.HeadSettings(ifModifiedSince?.ToString("R")));
        }

        #endregion

        #region Diagnostics API

        public virtual async Task<AlviVelApiResponse<string>> TestException(AlviVelMessage message)
        {
            // The message passes through as-is; the result is the endpoint's string reply wrapped
            // in the usual response type.
            return await _requestHandler.CallBaseApi(() => _baseApi.TestException(message));
        }

        #endregion

        #region Monitor API

        public virtual async Task<AlviVelApiResponse<IEnumerable<Monitor>>> GetAllMonitors(Guid userId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetAllMonitors(userId));
        }

        public virtual async Task<HeadResponse> HeadAllMonitors(Guid userId, UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(
                () => _baseApi.HeadAllMonitors(userId, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<Monitor>> GetMonitor(Guid userId, Guid monitorId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetMonitor(userId, monitorId));
        }

        public virtual async Task<HeadResponse> HeadMonitor(Guid userId, Guid monitorId, UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(
                () => _baseApi.HeadMonitor(userId, monitorId, ifModifiedSince?.ToString("R")));
        }

        /// <summary>
        /// Create and update take only the Monitor object, with no user or monitor id in the
        /// signature, so the base call must identify the monitor from its own fields.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<Monitor>> CreateMonitor(Monitor monitor)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateMonitor(monitor));
        }

        public virtual async Task<AlviVelApiResponse<Monitor>> UpdateMonitor(Monitor monitor)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.UpdateMonitor(monitor));
        }

        #endregion

        #region Activity API

        public virtual async Task<AlviVelApiResponse<IEnumerable<ActivityMonth>>> GetActivityMonths(Guid userId,
            Guid dogId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetActivityMonths(userId, dogId));
        }

        public virtual async Task<HeadResponse> HeadActivityMonths(Guid userId, Guid dogId,
            UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(() =>
                _baseApi.HeadActivityMonths(userId, dogId, ifModifiedSince?.ToString("R")));
        }

        /// <summary>
        /// The month is passed as a Date value, and the result is that month's ActivityDay entries.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<IEnumerable<ActivityDay>>> GetActivityMonth(Guid userId, Guid dogId,
            Date month)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetActivityMonth(userId, dogId, month));
        }

        public virtual async Task<HeadResponse> HeadActivityMonth(Guid userId, Guid dogId, Date month,
            UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(() =>
                _baseApi.HeadActivityMonth(userId, dogId, month, ifModifiedSince?.ToString("R")));
        }

        /// <summary>
        /// Returns a List rather than the IEnumerable used by the single-month call; startDate and
        /// endDate go through in the order given, with no check here that start precedes end.
        /// </summary>
        public virtual async Task<AlviVelApiResponse<List<ActivityDay>>> GetActivityDays(Guid userId, Guid dogId,
            Date startDate, Date endDate)
        {
            return await _requestHandler.CallBaseApi(() =>
                _baseApi.GetActivityDays(userId, dogId, startDate, endDate));
        }

        public virtual async Task<HeadResponse> HeadActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate,
            UtcTime ifModifiedSince)
        {
            return await _requestHandler.CallHeadBaseApi(() => _baseApi.HeadActivityDays(userId, dogId, startDate,
                endDate, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ActivityBlock>>> GetActivityDay(Guid userId,
            Guid dogId, Date date)
        {
            // The same date is passed as both start and end, so the range-based base endpoint
            // returns blocks for that single day.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetActivityDay(userId, dogId, date, date));
        }

        public virtual async Task<HeadResponse> HeadActivityDay(Guid userId, Guid dogId, Date date,
            UtcTime ifModifiedSince = null)
        {
            // Uses the same single-day trick as GetActivityDay, passing date twice, so the Head
            // check covers exactly the data GetActivityDay would fetch.
            return await _requestHandler.CallHeadBaseApi(() =>
                _baseApi.HeadActivityDay(userId, dogId, date, date, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<List<ActivityBlock>>> GetActivityBlocks(Guid userId, Guid dogId,
            UtcTime startTime, UtcTime endTime)
        {
            // Block queries take UtcTime bounds instead of Date, so they can cover part of a day;
            // both instants go through untouched.
            return await _requestHandler
                .CallBaseApi(() => _baseApi.GetActivityBlocks(userId, dogId, startTime, endTime));
        }

        public virtual async Task<AlviVelApiResponse<List<ActivityBlock>>> GetAverageActivityBlocks(Guid userId,
            Guid dogId, UtcTime startTime, UtcTime endTime)
        {
            return await _requestHandler
                .CallBaseApi(() => _baseApi.GetAverageActivityBlocks(userId, dogId, startTime, endTime));
        }

        public virtual async Task<AlviVelApiResponse<List<StepBlockDto>>> GetStepBlocks(Guid userId, Guid dogId,
            UtcTime startTime, UtcTime endTime)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetStepBlocks(userId, dogId, startTime, endTime));
        }

        public virtual async Task<AlviVelApiResponse<List<StepBlockDto>>> GetStepBlocksByTimestamp(Guid userId,
            Guid dogId, UtcTime startTime, UtcTime endTime)
        {
            // Takes the same arguments as GetStepBlocks but routes to a separate base endpoint.
            return await _requestHandler.CallBaseApi(() =>
                _baseApi.GetStepBlocksByTimestamp(userId, dogId, startTime, endTime));
        }

        #endregion

        #region Contract Api

        public virtual async Task<AlviVelApiResponse<IEnumerable<Contract>>> GetContracts()
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContracts());
        }

        public virtual async Task<AlviVelApiResponse<Contract>> GetContract(Guid contractId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContract(contractId));
        }

        public virtual async Task<AlviVelApiResponse<ContractClaim>> CreateClaim(Guid contractId,
            ContractClaim contractClaim)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateClaim(contractId, contractClaim));
        }

        /// <param name="hardMatchOnly">whether to return only hard matched claims</param>
        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetClaims(
            Guid contractId, bool hardMatchOnly = false)
        {
            // The flag defaults to false, so omitting it requests claims without the hard-match
            // restriction.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetClaims(contractId, hardMatchOnly));
        }

        public virtual async Task<AlviVelApiResponse<ContractClaim>> GetContractClaim(Guid contractId, Guid claimId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContractClaim(contractId, claimId));
        }

        public virtual async Task<AlviVelApiResponse<ContractClaim>> ConnectClaim(Guid contractId,
            Guid claimId, Guid userId, Guid dogId)
        {
            return await _requestHandler.CallBaseApi(() =>
                _baseApi.ConnectClaim(contractId, claimId, userId, dogId));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetUnclaimedClaims(Date date = null)
        {
            // GetFilteredClaims is called with the flag true and no user or dog filter; the
            // optional date goes through, possibly null.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetFilteredClaims(true, null, null, date));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetClaimsByUserOrDog(Guid?userId,
            Guid?dogId)
        {
            // The same filtered endpoint with the flag false, the given user and dog ids (either
            // may be null), and no date.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetFilteredClaims(false, userId, dogId, null));
        }

        #endregion

        #region Analytics API

        public virtual async Task<AlviVelApiResponse<IEnumerable<UserTraceEvent>>> GetAllEvents(Guid userId)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetAllEvents(userId));
        }

        public virtual async Task<HeadResponse> HeadAllEvents(Guid userId, UtcTime ifModifiedSince = null)
        {
            return await _requestHandler.CallHeadBaseApi(
                () => _baseApi.HeadAllEvents(userId, ifModifiedSince?.ToString("R")));
        }

        public virtual async Task<AlviVelApiResponse<UserTraceEvent>> CreateUserEvent(UserTraceEvent userEvent)
        {
            // userEvent and its User must be non-null; their Id forms the route, and it is read
            // only when the handler invokes the lambda.
            return await _requestHandler.CallBaseApi(() => _baseApi.CreateUserEvent(userEvent.User.Id, userEvent));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<UserTraceEvent>>> GetEvents(
            UserTraceEvent.TraceEventType type, Date day = null)
        {
            // Leaving day null sends no day filter, so only the event type restricts the query.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetEvents(type, day));
        }

        public virtual async Task<AlviVelApiResponse<ClaimTraceEvent>> CreateClaimEvent(ClaimTraceEvent claimEvent)
        {
            // The route is taken from the event's own Claim and its Contract, so the event must
            // carry both with valid Ids, or the lambda fails when invoked.
            return await _requestHandler.CallBaseApi(() =>
                _baseApi.CreateClaimEvent(claimEvent.Claim.Contract.Id, claimEvent.Claim.Id, claimEvent));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ClaimTraceEvent>>> GetClaimEvents(
            ClaimTraceEvent.ClaimTraceEventType type, Date date = null)
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetClaimEvents(type, date));
        }

        public virtual async Task<AlviVelApiResponse<Dictionary<string, double>>> GetKPIs()
        {
            return await _requestHandler.CallBaseApi(() => _baseApi.GetKPIs());
        }

        public virtual async Task<AlviVelApiResponse<List<ContractWeeklyStats>>> GetContractKPIs(Guid contractId)
        {            
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContractKPIs(contractId));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<ContractKPIUser>>> GetContractKPIDetails(Guid contractId, int? startPos = null, int? numContracts = null )
        {
            // The paging values pass through as given; leaving both null sends no start position
            // or page size.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetContractKPIDetails(contractId, startPos, numContracts));
        }

        public virtual async Task<AlviVelApiResponse<Dictionary<string, string>>> GetConsistencyUser(Guid userId)
        {
            // Returns string pairs for the given user, passed through unchanged from the base
            // call.
            return await _requestHandler.CallBaseApi(() => _baseApi.GetConsistencyUser(userId));
        }

        #endregion
    }
}
