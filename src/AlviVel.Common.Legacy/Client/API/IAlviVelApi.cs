/*
 * Declares the outcome codes and the client contract for the AlviVel service. Data calls return
 * their result wrapped in AlviVelApiResponse, while the matching Head calls return a HeadResponse
 * and take a modified-since time, so a caller can test for a change before fetching the full body.
 * Calls are grouped by resource: breeds, users, dogs, settings, monitors, activity, contracts and
 * claims, trace events and KPIs. Most dog calls take the user id before the dog id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Time;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Common.Legacy.Client.API
{    
    /// <summary>
    /// Outcome codes for API calls. Apart from Success, the values start at 1000.
    /// </summary>
    public enum ApiCode
    {
        /// <summary>
        /// Success is the only code below 1000, so a check such as code != ApiCode.Success covers
        /// every failure.
        /// </summary>
        Success = 0,
        NotFound = 1000,
        Unauthorised = 1001,
        Unknown = 1002,
        InvalidRequest = 1003,
        AccessTokenExpired = 1004,
        AlreadyExists = 1005,
        NoContent = 1006,
        TaskCancelled = 1007,
        TransientHttpException = 1008,
        Forbidden = 1009,
        /// <summary>
        /// NotFoundHttp has its own value, so a test for NotFound does not match it, and the
        /// reverse holds too.
        /// </summary>
        NotFoundHttp = 1010,
        PairFailureNotRegistered = 1011,
        GoalSegmentNoEntity = 1012,
        TagNoEntity = 1013,
        NotAcceptable = 1014,
        ContextForbidden = 1015,
        /// <summary>
        /// From here on each member is an alias that shares a value with one of the codes above. A
        /// switch cannot list an alias and its target as separate cases, because that is a compile
        /// error, and ToString on a shared value may print either name.
        /// </summary>
        Conflict = AlreadyExists,
        EmptyResponse = NoContent,
        UnknownError = Unknown,
        ExpiredAuthCredentials = AccessTokenExpired,
        RequestTimeout = TaskCancelled,
        NetworkError = TransientHttpException,
        LookUpFailure = NotFound,
        /// <summary>
        /// This member and LookUpFailure point at different codes: this one equals NoContent, while
        /// LookUpFailure equals NotFound.
        /// </summary>
        LookUpFailureNoRows = NoContent,
        InsufficientCredentials = Unauthorised,
        /// <summary>
        /// InvalidGrant shares its value with AccessTokenExpired, so code that tests for an expired
        /// token also matches it.
        /// </summary>
        InvalidGrant = AccessTokenExpired,
        RequestFailure = TransientHttpException,
        ResourceExists = AlreadyExists,
        Unauthorized = Unauthorised,
        ClaimsForbidden = Forbidden,
        Duplicate = AlreadyExists,
        ObjectCannotCreate = AlreadyExists,
        /// <summary>
        /// PhotoObjectNotFound maps to NotFoundHttp, not to NotFound.
        /// </summary>
        PhotoObjectNotFound = NotFoundHttp,
        IdNotFound = NotFound,
        UserNotAuthorised = Unauthorised
    }

    public interface IAlviVelApi
    {
        // DogBreeds
        Task<AlviVelApiResponse<IEnumerable<DogBreed>>> GetAllDogBreeds();
        /// <summary>
        /// The Head methods take an optional last-seen time as an if-modified-since condition, so a
        /// caller can check for changes without fetching the body.
        /// </summary>
        Task<HeadResponse> HeadAllDogBreeds(UtcTime ifModifiedSince = null);

        /// <summary>
        /// The parameter casing is Id here and id in HeadDogBreed, and callers who use named
        /// arguments must match that exact spelling.
        /// </summary>
        Task<AlviVelApiResponse<DogBreed>> GetDogBreed(Guid Id);
        Task<HeadResponse> HeadDogBreed(Guid id, UtcTime ifModifiedSince = null);


        Task<AlviVelApiResponse<DogBreed>> CreateDogBreed(DogBreed dogBreed);
        Task<AlviVelApiResponse<DogBreed>> UpdateDogBreed(Guid Id, DogBreed dogBreed);
        Task<AlviVelApiResponse<DogBreed>> DeleteDogBreed(Guid Id);

        // Users
        Task<AlviVelApiResponse<User>> GetUser(Guid Id);
        Task<HeadResponse> HeadUser(Guid Id, UtcTime ifModifiedSince = null);

        Task<AlviVelApiResponse<User>> UpdateUser(Guid Id, User user);
        Task<AlviVelApiResponse<IEnumerable<User>>> GetUsers(string emailQuery);
        /// <summary>
        /// This overload takes a DateTime instead of UtcTime for the condition.
        /// </summary>
        Task<HeadResponse> HeadUsers(string emailQuery, DateTime? ifModifiedSince = null);

        /// <summary>
        /// Returns users whose last sync was the given number of days ago; the second overload
        /// measures that from the supplied time.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<UserDog>>> GetUsersLastSyncNDaysBefore(int daysSinceLastSync);
        Task<AlviVelApiResponse<IEnumerable<UserDog>>> GetUsersLastSyncNDaysBefore(int daysSinceLastSync, UtcTime timeBefore);

        /// <summary>
        /// The two HeadUsers overloads are told apart by the type of the first argument: a string
        /// email query or an int day count.
        /// </summary>
        Task<HeadResponse> HeadUsers(int daysSinceLastSync, DateTime? ifModifiedSince = null);

        Task<AlviVelApiResponse<User>> CreateUser(User user);
        Task<AlviVelApiResponse<User>> DeleteUser(Guid Id);


        // Dogs
        Task<AlviVelApiResponse<IEnumerable<Dog>>> GetAllDogs(Guid UserId);
        Task<HeadResponse> HeadAllDogs(Guid userId, UtcTime ifModifiedSince = null);

        Task<AlviVelApiResponse<Dog>> GetDog(Guid UserId, Guid Id);

        /// <summary>
        /// This call takes only the dog id, unlike the other dog calls, which also take the owning
        /// user's id.
        /// </summary>
        Task<AlviVelApiResponse<string>> GetDogName(Guid Id);
        /// <summary>
        /// Here the modified-since time is required, unlike most other Head methods.
        /// </summary>
        Task<HeadResponse> HeadDog(Guid userId, Guid id, UtcTime ifModifiedSince);

        Task<AlviVelApiResponse<Dog>> UpdateDog(Guid UserId, Guid Id, Dog dog);
        Task<AlviVelApiResponse<Dog>> CreateDog(Guid UserId, Dog dog);
        Task<AlviVelApiResponse<Dog>> DeleteDog(Guid UserId, Guid Id);

        /// <summary>
        /// The co-owners come back as plain strings rather than User objects.
        /// </summary>
        Task<AlviVelApiResponse<List<string>>> GetCoOwners(Guid userId, Guid dogId);

        /// <summary>
        /// Kept only for old apps; new callers pass a LegacyEmail to ShareDog.
        /// </summary>
        [Obsolete("Old endpoint for old apps only")]
        Task<AlviVelApiResponse<Dog>> ShareDogObsolete(Guid userId, Guid dogId, string email);

        Task<AlviVelApiResponse<Dog>> ShareDog(Guid userId, Guid dogId, LegacyEmail email);

        Task<AlviVelApiResponse<Dog>> AttachMonitor(Guid userId, Guid dogId, Guid monitorId);
        /// <summary>
        /// Attach, replace and remove each return the updated dog.
        /// </summary>
        Task<AlviVelApiResponse<Dog>> ReplaceMonitor(Guid userId, Guid dogId, Guid monitorId);
        Task<AlviVelApiResponse<Dog>> RemoveMonitor(Guid userId, Guid dogId, Guid monitorId);

        /// <summary>
        /// Like the monitor calls, this returns the updated dog rather than the membership.
        /// </summary>
        Task<AlviVelApiResponse<Dog>> RemoveMembership(Guid userId, Guid dogId, Guid membershipId);

        Task<AlviVelApiResponse<Dog>> UploadDogPhoto(Guid userId, Guid dogId, System.IO.Stream stream);
        /// <summary>
        /// The photo is looked up by user, dog and photo id together. The Stream that comes back is
        /// IDisposable.
        /// </summary>
        Task<AlviVelApiResponse<System.IO.Stream>> GetDogPhoto(Guid userId, Guid dogId, Guid photoId);


        //Settings
        Task<AlviVelApiResponse<Dictionary<string, string>>> GetSettings();
        Task<HeadResponse> HeadSettings(UtcTime ifModifiedSince = null);

        //Monitor
        Task<AlviVelApiResponse<string>> TestException(AlviVelMessage message);

        Task<AlviVelApiResponse<IEnumerable<Monitor>>> GetAllMonitors(Guid userId);
        Task<HeadResponse> HeadAllMonitors(Guid userId, UtcTime ifModifiedSince = null);

        Task<AlviVelApiResponse<Monitor>> GetMonitor(Guid userId, Guid monitorId);
        Task<HeadResponse> HeadMonitor(Guid userId, Guid monitorId, UtcTime ifModifiedSince = null);

        /// <summary>
        /// Create and update take only the monitor, while the lookups above take the user id as a
        /// separate argument.
        /// </summary>
        Task<AlviVelApiResponse<Monitor>> CreateMonitor(Monitor monitor);

        Task<AlviVelApiResponse<Monitor>> UpdateMonitor(Monitor monitor);

        /// <summary>
        /// The activity calls step down a hierarchy: the months list yields ActivityMonth items, a
        /// single month yields ActivityDay items, and a single day yields ActivityBlock items.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<ActivityMonth>>> GetActivityMonths(
            Guid userId,
            Guid dogId
            );
        Task<HeadResponse> HeadActivityMonths(
            Guid userId,
            Guid dogId,
            UtcTime ifModifiedSince = null
            );

        /// <summary>
        /// The month is passed as a Date, not as a number.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<ActivityDay>>> GetActivityMonth (
            Guid userId,
            Guid dogId,
            Date month
            );

        Task<HeadResponse> HeadActivityMonth(
            Guid userId,
            Guid dogId,
            Date month,
            UtcTime ifModifiedSince = null
            );

        /// <summary>
        ///     Get a list of activity days between two dates
        /// </summary>
        Task<AlviVelApiResponse<List<ActivityDay>>> GetActivityDays(Guid userId, Guid dogId, Date startDate,
            Date endDate);
        /// <summary>
        /// As with HeadDog, the modified-since time here has no default and must be supplied.
        /// </summary>
        Task<HeadResponse> HeadActivityDays(Guid userId, 
            Guid dogId, 
            Date startDate,
            Date endDate,
            UtcTime ifModifiedSince);

        Task<AlviVelApiResponse<IEnumerable<ActivityBlock>>> GetActivityDay(
            Guid userId,
            Guid dogId,
            Date date
            );

        Task<HeadResponse> HeadActivityDay(
            Guid userId,
            Guid dogId,
            Date date,
            UtcTime ifModifiedSince = null
            );

        /// <summary>
        /// Block ranges are given as UtcTime points, while the day calls use Date values.
        /// </summary>
        Task<AlviVelApiResponse<List<ActivityBlock>>> GetActivityBlocks(
            Guid userId,
            Guid dogId,
            UtcTime startTime,
            UtcTime endTime);

        /// <summary>
        /// This has the same parameters and return type as GetActivityBlocks, so the compiler
        /// cannot catch one being called in place of the other.
        /// </summary>
        Task<AlviVelApiResponse<List<ActivityBlock>>> GetAverageActivityBlocks(
            Guid userId,
            Guid dogId,
            UtcTime startTime,
            UtcTime endTime);

        /// <summary>
        /// Step blocks come back as StepBlockDto items, which are separate from the ActivityBlock
        /// items.
        /// </summary>
        Task<AlviVelApiResponse<List<StepBlockDto>>> GetStepBlocks(
            Guid userId,
            Guid dogId,
            UtcTime startTime,
            UtcTime endTime);

        /// <summary>
        /// Same range as GetStepBlocks but selected by timestamp.
        /// </summary>
        Task<AlviVelApiResponse<List<StepBlockDto>>> GetStepBlocksByTimestamp(
            Guid userId,
            Guid dogId,
            UtcTime startTime,
            UtcTime endTime);

        /// <summary>
        /// The contract calls take no user id; claims are tied to a user and dog only through
        /// ConnectClaim.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<Contract>>> GetContracts();

        Task<AlviVelApiResponse<Contract>> GetContract(Guid contractId);

        Task<AlviVelApiResponse<ContractClaim>> CreateClaim(Guid contractId, ContractClaim contractClaim);

        /// <summary>
        /// Set hardMatchOnly to return only hard-matched claims.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetClaims(Guid contractId, bool hardMatchOnly = false);

        Task<AlviVelApiResponse<ContractClaim>> GetContractClaim(Guid contractId, Guid claimId);

        /// <summary>
        /// The contract and claim ids come first, followed by the user and dog that the claim is
        /// linked to.
        /// </summary>
        Task<AlviVelApiResponse<ContractClaim>> ConnectClaim(Guid contractId, Guid claimId, Guid userId, Guid dogId);

        /// <summary>
        /// A null date leaves the date filter out of the request.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetUnclaimedClaims(Date date = null);

        /// <summary>
        /// Either id may be null to filter by the other alone.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<ContractClaim>>> GetClaimsByUserOrDog(Guid? userId, Guid? dogId);

        /// <summary>
        /// Events for one user are fetched by id, and GetEvents below filters them by type and day
        /// instead.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<UserTraceEvent>>> GetAllEvents(Guid userId);
        Task<HeadResponse> HeadAllEvents(Guid userId, UtcTime ifModifiedSince = null);

        Task<AlviVelApiResponse<UserTraceEvent>> CreateUserEvent(UserTraceEvent userEvent);

        Task<AlviVelApiResponse<IEnumerable<UserTraceEvent>>> GetEvents(UserTraceEvent.TraceEventType type, Date day = null);

        Task<AlviVelApiResponse<ClaimTraceEvent>> CreateClaimEvent(ClaimTraceEvent claimEvent);
        
        /// <summary>
        /// The filter works like GetEvents, but the type comes from the claim event enum.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<ClaimTraceEvent>>> GetClaimEvents(ClaimTraceEvent.ClaimTraceEventType type, Date date = null);

        /// <summary>
        /// The KPI values come back as numbers keyed by name, whereas settings and consistency
        /// results use string values.
        /// </summary>
        Task<AlviVelApiResponse<Dictionary<string, double>>> GetKPIs();

        Task<AlviVelApiResponse<List<ContractWeeklyStats>>> GetContractKPIs(Guid contractId);

        /// <summary>
        /// Paging is optional: the start position and count may each be left null.
        /// </summary>
        Task<AlviVelApiResponse<IEnumerable<ContractKPIUser>>> GetContractKPIDetails(Guid contractId, int? startPos = null, int? numContracts = null);

        /// <summary>
        /// Returns a string-to-string map for a single user.
        /// </summary>
        Task<AlviVelApiResponse<Dictionary<string, string>>> GetConsistencyUser(Guid userId);
    }
}
