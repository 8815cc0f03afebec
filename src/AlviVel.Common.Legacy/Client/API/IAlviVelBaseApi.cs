/*
 * Declares the AlviVel service's REST endpoints as a Refit interface, so Refit generates the HTTP
 * client that serialises arguments and deserialises the typed results. Dogs, monitors, activity,
 * events and photos are addressed under a user id, while breeds, settings, contracts and their
 * claims, search, stats and consistency have their own roots. Many readable resources come in
 * pairs: a GET that returns the data, and a HEAD that sends an If-Modified-Since value and returns
 * the raw response so the caller can check for a change before fetching. Route placeholders are
 * filled from the parameters with matching names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using AlviVel.Common.Time;
using Refit;

namespace AlviVel.Common.Legacy.Client.API
{
    /// <summary>
    /// Every call carries an Authorization header with the Bearer scheme, but no token is given
    /// here, so the client that Refit builds for this interface has to supply the token value.
    /// </summary>
    [Headers("Authorization: Bearer")]
    public interface IAlviVelBaseApi
    {
        [Get("/DogBreeds")]
        Task<IEnumerable<DTO.DogBreed>> GetAllDogBreeds();

        /// <summary>
        /// Returns the raw response rather than a typed body so the caller can read the status
        /// code; under HTTP conditional-request rules a server may answer 304 Not Modified when
        /// nothing changed after the If-Modified-Since time.
        /// </summary>
        [Head("/DogBreeds")]
        Task<HttpResponseMessage> HeadAllDogBreeds([Header("If-Modified-Since")] string ifModifiedSince);

        [Get("/DogBreeds/{id}")]
        Task<DTO.DogBreed> GetDogBreed(Guid id);

        [Head("/DogBreeds/{id}")]
        Task<HttpResponseMessage> HeadDogBreed(Guid id, [Header("If-Modified-Since")] string ifModifiedSince);

        [Post("/DogBreeds")]
        Task<DTO.DogBreed> CreateDogBreed([Body] DTO.DogBreed dogBreed);

        [Put("/DogBreeds/{id}")]
        Task<DTO.DogBreed> UpdateDogBreed(Guid id, [Body] DTO.DogBreed dogBreed);

        [Delete("/DogBreeds/{id}")]
        Task<DTO.DogBreed> DeleteDogBreed(Guid id);

        [Get("/Users/{id}")]
        Task<DTO.User> GetUser(Guid id);

        [Head("/Users/{id}")]
        Task<HttpResponseMessage> HeadUser(Guid id, [Header("If-Modified-Since")] string ifModifiedSince);

        [Put("/Users/{id}")]
        Task<DTO.User> UpdateUser(Guid id, [Body] DTO.User user);

        /// <summary>
        /// email is not in the route, so Refit sends it as a query parameter, as in
        /// /Users?email=value.
        /// </summary>
        [Get("/Users")]
        Task<IEnumerable<DTO.User>> GetUsers(string email);

        /// <summary>
        /// Both arguments go into the query string; the text sent for timeBefore depends on how
        /// UtcTime converts to a string.
        /// </summary>
        [Get("/Search/UserDog")]
        Task<IEnumerable<DTO.UserDog>> GetUsersLastSyncNDaysBefore(int daysSinceLastSync, UtcTime timeBefore);

        /// <summary>
        /// email and daysSinceLastSync go into the query string, and only the date goes into the
        /// header.
        /// </summary>
        [Head("/Users")]
        Task<HttpResponseMessage> HeadUsers(string email, int daysSinceLastSync, [Header("If-Modified-Since")] string ifModifiedSince);

        [Post("/Users/")]
        Task<DTO.User> CreateUser([Body] DTO.User user);

        [Delete("/Users/{id}")]
        Task<DTO.User> DeleteUser(Guid id);

        [Get("/Users/{userId}/Dogs")]
        Task<IEnumerable<DTO.Dog>> GetAllDogs(Guid userId);

        [Head("/Users/{userId}/Dogs")]
        Task<HttpResponseMessage> HeadAllDogs(Guid userId, [Header("If-Modified-Since")] string ifModifiedSince);

        [Get("/Users/{userId}/Dogs/{id}")]
        Task<DTO.Dog> GetDog(Guid userId, Guid id);

        [Get("/Dogs/{id}/Name")]
        Task<String> GetDogName(Guid id);

        [Head("/Users/{userId}/Dogs/{id}")]
        Task<HttpResponseMessage> HeadDog(Guid userId, Guid id, [Header("If-Modified-Since")] string ifModifiedSince);

        [Put("/Users/{userId}/Dogs/{id}")]
        Task<DTO.Dog> UpdateDog(Guid userId, Guid id, [Body] DTO.Dog dog);

        [Post("/Users/{userId}/Dogs")]
        Task<DTO.Dog> CreateDog(Guid userId, [Body] DTO.Dog dog);

        [Delete("/Users/{userId}/Dogs/{id}")]
        Task<DTO.Dog> DeleteDog(Guid userId, Guid id);

        [Get("/Users/{userId}/Dogs/{dogId}/Shares")]
        Task<List<string>> GetCoOwners(Guid userId, Guid dogId);

        /// <summary>
        /// The email is sent as a route segment, which Refit URL-escapes. Obsolete makes any caller
        /// that still uses this method get a compiler warning. ShareDog sends the same address in a
        /// LegacyEmail body instead.
        /// </summary>
        [Post("/Users/{userId}/Dogs/{dogId}/Shares/{email}"), Obsolete("Old endpoint for old apps only")]
        Task<DTO.Dog> ShareDogObsolete(Guid userId, Guid dogId, string email);

        [Post("/Users/{userId}/Dogs/{dogId}/Shares/")]
        Task<DTO.Dog> ShareDog(Guid userId, Guid dogId, [Body] DTO.LegacyEmail email);

        /// <summary>
        /// Attaching, replacing and removing a monitor share one route and differ only by POST, PUT
        /// and DELETE; each returns the dog.
        /// </summary>
        [Post("/Users/{userId}/Dogs/{dogId}/Monitors/{monitorId}")]
        Task<DTO.Dog> AttachMonitor(Guid userId, Guid dogId, Guid monitorId);

        [Put("/Users/{userId}/Dogs/{dogId}/Monitors/{monitorId}")]
        Task<DTO.Dog> ReplaceMonitor(Guid userId, Guid dogId, Guid monitorId);

        [Delete("/Users/{userId}/Dogs/{dogId}/Monitors/{monitorId}")]
        Task<DTO.Dog> RemoveMonitor(Guid userId, Guid dogId, Guid monitorId);

        [Delete("/Users/{userId}/Dogs/{dogId}/Membership/{membershipId}")]
        Task<DTO.Dog> RemoveMembership(Guid userId, Guid dogId, Guid membershipId);

        /// <summary>
        /// Sent as multipart/form-data with the stream in a part named image rather than the
        /// parameter name; the stream is read while the request is sent, so it must stay open until
        /// the task completes.
        /// </summary>
        [Multipart]
        [Post("/Users/{userId}/Dogs/{dogId}/Photos")]
        Task<DTO.Dog> UploadDogPhoto(Guid userId, Guid dogId, [AliasAs("image")] Stream stream);

        /// <summary>
        /// Returns the response content itself, not a deserialised DTO, so the caller reads the
        /// image bytes and media type from it.
        /// </summary>
        [Get("/Users/{userId}/Dogs/{dogId}/Photos/{photoId}")]
        Task<HttpContent> GetDogPhoto(Guid userId, Guid dogId, Guid photoId);

        [Get("/Settings")]
        Task<Dictionary<string, string>> GetSettings();

        [Head("/Settings")]
        Task<HttpResponseMessage> HeadSettings([Header("If-Modified-Since")] string ifModifiedSince);

        [Post("/Settings/TestException")]
        Task<String> TestException(DTO.AlviVelMessage message);

        [Get("/Users/{userId}/Monitors/")]
        Task<IEnumerable<DTO.Monitor>> GetAllMonitors(Guid userId);

        [Head("/Users/{userId}/Monitors/")]
        Task<HttpResponseMessage> HeadAllMonitors(Guid userId, [Header("If-Modified-Since")] string ifModifiedSince);

        [Get("/Users/{userId}/Monitors/{monitorId}")]
        Task<DTO.Monitor> GetMonitor(Guid userId, Guid monitorId);

        [Head("/Users/{userId}/Monitors/{monitorId}")]
        Task<HttpResponseMessage> HeadMonitor(Guid userId, Guid monitorId, [Header("If-Modified-Since")] string ifModifiedSince);

        [Post("/Monitors/")]
        Task<DTO.Monitor> CreateMonitor(DTO.Monitor monitor);

        [Put("/Monitors/")]
        Task<DTO.Monitor> UpdateMonitor(DTO.Monitor monitor);

        /// <summary>
        /// Activity is read at three levels: the list of months, the days of one month, and the
        /// blocks of one day, which is addressed by both month and date. The Days and Blocks
        /// endpoints below take explicit ranges instead.
        /// </summary>
        [Get("/Users/{userId}/Dogs/{dogId}/Activity")]
        Task<IEnumerable<DTO.ActivityMonth>> GetActivityMonths(Guid userId, Guid dogId);

        [Head("/Users/{userId}/Dogs/{dogId}/Activity")]
        Task<HttpResponseMessage> HeadActivityMonths(Guid userId, Guid dogId, [Header("If-Modified-Since")] string ifModifiedSince);

        [Get("/Users/{userId}/Dogs/{dogId}/Activity/{month}")]
        Task<IEnumerable<DTO.ActivityDay>> GetActivityMonth(Guid userId, Guid dogId, Date month);

        [Head("/Users/{userId}/Dogs/{dogId}/Activity/{month}")]
        Task<HttpResponseMessage> HeadActivityMonth(Guid userId, Guid dogId, Date month, [Header("If-Modified-Since")] string ifModifiedSince);

        /// <summary>
        /// The query string is written into the template, so startDate and endDate are filled by
        /// name; the text sent comes from how Date converts to a string.
        /// </summary>
        [Get("/Users/{userId}/Dogs/{dogId}/Activity/Days?startDate={startDate}&endDate={endDate}")]
        Task<List<DTO.ActivityDay>> GetActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate);

        [Head("/Users/{userId}/Dogs/{dogId}/Activity/Days?startDate={startDate}&endDate={endDate}")]
        Task<HttpResponseMessage> HeadActivityDays(Guid userId, Guid dogId, Date startDate, Date endDate, [Header("If-Modified-Since")] string ifModifiedSince);

        [Get("/Users/{userId}/Dogs/{dogId}/Activity/{month}/Date/{date}")]
        Task<IEnumerable<DTO.ActivityBlock>> GetActivityDay(Guid userId, Guid dogId, Date month, Date date);

        [Head("/Users/{userId}/Dogs/{dogId}/Activity/{month}/Date/{date}")]
        Task<HttpResponseMessage> HeadActivityDay(Guid userId, Guid dogId, Date month, Date date, [Header("If-Modified-Since")] string ifModifiedSince);

        /// <summary>
        /// Blocks, average blocks and step blocks take a UtcTime range rather than Date values, so
        /// their bounds are points in time, not whole days.
        /// </summary>
        [Get("/Users/{userId}/Dogs/{dogId}/Activity/Blocks?startTime={startTime}&endTime={endTime}")]
        Task<List<DTO.ActivityBlock>> GetActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime);

        [Get("/Users/{userId}/Dogs/{dogId}/Activity/AverageBlocks?startTime={startTime}&endTime={endTime}")]
        Task<List<DTO.ActivityBlock>> GetAverageActivityBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime);

        [Get("/Users/{userId}/Dogs/{dogId}/Activity/StepBlocks?startTime={startTime}&endTime={endTime}")]
        Task<List<DTO.StepBlockDto>> GetStepBlocks(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime);

        [Get("/Users/{userId}/Dogs/{dogId}/Activity/StepBlocksTimestamp?startTime={startTime}&endTime={endTime}")]
        Task<List<DTO.StepBlockDto>> GetStepBlocksByTimestamp(Guid userId, Guid dogId, UtcTime startTime, UtcTime endTime);

        [Get("/Contracts/")]
        Task<IEnumerable<DTO.Contract>> GetContracts();

        [Get("/Contracts/{contractId}")]
        Task<DTO.Contract> GetContract(Guid contractId);

        [Post("/Contracts/{contractId}/Claims")]
        Task<DTO.ContractClaim> CreateClaim(Guid contractId, DTO.ContractClaim contractClaim);

        /// <summary>
        /// hardMatchOnly is not in the route, so it is sent as a query value.
        /// </summary>
        [Get("/Contracts/{contractId}/Claims")]
        Task<IEnumerable<DTO.ContractClaim>> GetClaims(Guid contractId, bool hardMatchOnly);

        [Get("/Contracts/{contractId}/Claims/{claimId}")]
        Task<DTO.ContractClaim> GetContractClaim(Guid contractId, Guid claimId);

        [Post("/Contracts/{contractId}/Claims/{claimId}")]
        Task<DTO.ContractClaim> ConnectClaim(Guid contractId, Guid claimId, Guid userId, Guid dogId);

        /// <summary>
        /// All four arguments go into the query string; Refit leaves a null userId or dogId out of
        /// the query, so that criterion is not sent.
        /// </summary>
        [Get("/Search/Claims/")]
        Task<IEnumerable<DTO.ContractClaim>> GetFilteredClaims(bool filterClaimed, Guid? userId, Guid? dogId, Date date);

        [Get("/Users/{userId}/Events")]
        Task<IEnumerable<DTO.UserTraceEvent>> GetAllEvents(Guid userId);

        [Head("/Users/{userId}/Events")]
        Task<HttpResponseMessage> HeadAllEvents(Guid userId, [Header("If-Modified-Since")] string ifModifiedSince);

        [Post("/Users/{userId}/Events")]
        Task<DTO.UserTraceEvent> CreateUserEvent(Guid userId, DTO.UserTraceEvent userEvent);

        /// <summary>
        /// type is an enum nested in the DTO and is sent as a query value together with day.
        /// </summary>
        [Get("/Search/Users/Events")]
        Task<IEnumerable<DTO.UserTraceEvent>> GetEvents(DTO.UserTraceEvent.TraceEventType type, Date day);

        [Post("/Contracts/{contractId}/Claims/{claimId}/Events")]
        Task<DTO.ClaimTraceEvent> CreateClaimEvent(Guid contractId, Guid claimId, DTO.ClaimTraceEvent claimEvent);

        [Get("/Search/Claims/Events")]
        Task<IEnumerable<DTO.ClaimTraceEvent>> GetClaimEvents(DTO.ClaimTraceEvent.ClaimTraceEventType type, Date date);
        
        [Get("/Stats/KPIs")]
        Task<Dictionary<string, double>> GetKPIs();
        
        [Get("/Stats/KPIs/{contractId}")]
        Task<List<DTO.ContractWeeklyStats>> GetContractKPIs(Guid contractId);
        
        /// <summary>
        /// startPos and numContracts default to null and are left out of the query when null, so a
        /// call with only contractId sends neither.
        /// </summary>
        [Get("/Stats/KPIDetails/{contractId}")]
        Task<IEnumerable<DTO.ContractKPIUser>> GetContractKPIDetails(Guid contractId, int? startPos = null, int? numContracts = null);
        
        [Get("/Consistency/User/{id}")]
        Task<Dictionary<string, string>> GetConsistencyUser(Guid id);
    }
}
