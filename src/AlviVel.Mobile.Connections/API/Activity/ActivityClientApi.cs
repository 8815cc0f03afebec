/*
 * Fetches a dog's activity data from the server for the signed-in user: step blocks, month and day
 * summaries, total distance, activity blocks and combined day pages. Each public method first
 * checks for stored credentials and returns UserNotAuthorised without sending any request if there
 * are none. Otherwise it builds a route from the user id in application state, the dog's Guid and
 * the requested dates or times, and sends it with PerformGet. Calls that name two types go through
 * the private ExtractResponse below, which deserialises a transfer type and maps it to the app
 * model with IMap. Calls that name one type use the one-type ExtractResponse overload instead.
 */
using AlviVel.Activity.AppService.DataTransfer;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Error;
using AlviVel.Common.Error.Errors;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Identification;
using AlviVel.Common.Time;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Sdk.ClientApi;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Activity
{
    using ActivityDay = AlviVel.Mobile.Models.ActivityDay;
    using Dog = AlviVel.Common.Domain.Dog;
    /// <summary>
    /// Client for activity, step, distance and day-summary data. Several calls deserialise a
    /// transfer type and then map it to the app model through IMap.
    /// </summary>
    public class ActivityClientApi : AlviVelApiBase, IActivityClientApi
    {
        /// <summary>
        /// UserId is read here on every call, so each route carries the user id the state holds
        /// when the request is made, not at construction.
        /// </summary>
        private readonly IApplicationState _applicationState;
        /// <summary>
        /// Only the two-type ExtractResponse uses this, so a mapping must be registered for each
        /// transfer-type and model pair it is asked for.
        /// </summary>
        private readonly IMap _mapper;
        /// <summary>
        /// Only GetActivityMonthAndDaysByDate reads this, adding the current culture's name to its
        /// route.
        /// </summary>
        private readonly ICultureAccessor _cultureAccessor;

        /// <summary>
        /// The HTTP client, stored credentials, serialiser and logger go to the base class. The
        /// rest are kept for building routes and for mapping.
        /// </summary>
        public ActivityClientApi(
            IAlviVelHttpClient httpClient, 
            IStored<ITokenAuthCredentials> storedAuthCredentials,
            ISerialisation serialiser, 
            IMap mapper,
            IApplicationState applicationState, 
            ILogger logger,
            ICultureAccessor cultureAccessor)
            : base(httpClient, storedAuthCredentials, serialiser, logger)
        {
            _mapper = mapper;
            _applicationState = applicationState;
            _cultureAccessor = cultureAccessor;
        }

        public async Task<Result<IEnumerable<StepBlock>>> GetStepBlocks(UtcTime startTime, UtcTime endTime, Id<Dog> dogId)
        {
            // Only the presence of stored credentials is tested. The same early return opens every
            // public method below, so no request is made when nothing is stored.
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<IEnumerable<StepBlock>>.Failure(ApiErrors.UserNotAuthorised);

            // This route takes UtcTime bounds, while the day, month and distance calls take Date
            // ranges.
            var result = await PerformGet(RestEndpoints.GetStepBlocks(_applicationState.UserId, dogId.AsGuid, startTime, endTime));
            
            // The response is deserialised as the legacy StepBlockDto and then mapped to
            // StepBlock.
            return ExtractResponse<IEnumerable<Common.Legacy.DTO.StepBlockDto>, IEnumerable<StepBlock>>(result);
        }

        public async Task<Result<IEnumerable<ActivityMonthDto>>> GetActivityMonthAndDaysByDate(Date startDate, Date endDate, Id<Dog> dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<IEnumerable<ActivityMonthDto>>.Failure(ApiErrors.UserNotAuthorised);

            // This is the only route in the class that also carries the culture name.
            var result = await PerformGet(RestEndpoints.GetActivityMonthsAndDaysByMonth(
                _applicationState.UserId, dogId.AsGuid, startDate, endDate, _cultureAccessor.GetCurrentCulture().Name));
            // The body is returned as ActivityMonthDto itself, with no mapping into an app model.
            return ExtractResponse<IEnumerable<ActivityMonthDto>>(result);
        }

        public async Task<Result<TotalDistance>> GetTotalDistance(Date startDate, Date endDate, Id<Dog> dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<TotalDistance>.Failure(ApiErrors.UserNotAuthorised);

            // The endpoint takes the user, the dog and the date range.
            var result = await PerformGet(RestEndpoints.GetTotalDistance(_applicationState.UserId, dogId.AsGuid, startDate, endDate));
            // TotalDistance is returned as deserialised, with no IMap step.
            return ExtractResponse<TotalDistance>(result);
        }

        public async Task<Result<IEnumerable<ActivityBlock>>> GetActivityBlocksForADay(Id<Dog> dogId, Date date)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<IEnumerable<ActivityBlock>>.Failure(ApiErrors.UserNotAuthorised);

            // The route takes a single date rather than a range.
            var result = await PerformGet(RestEndpoints.GetActivityBlocksForADay(_applicationState.UserId, dogId.AsGuid, date));

            // The legacy ActivityBlock DTOs are mapped to the app's ActivityBlock model, as they
            // also are in GetAverageActivityBlocks.
            return ExtractResponse<IEnumerable<Common.Legacy.DTO.ActivityBlock>, IEnumerable<ActivityBlock>>(result);
        }

        public async Task<Result<IEnumerable<ActivityDay>>> GetActivityDays(Date startDate, Date endDate, Id<Dog> dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<IEnumerable<ActivityDay>>.Failure(ApiErrors.UserNotAuthorised);

            var result = await PerformGet(RestEndpoints.GetActivityDays(_applicationState.UserId, dogId.AsGuid, startDate, endDate));
            // This uses the same legacy ActivityDay to app ActivityDay mapping as
            // GetAllActivityDays, so a change to that mapping affects both calls.
            return ExtractResponse<IEnumerable<Common.Legacy.DTO.ActivityDay>, IEnumerable<ActivityDay>>(result);
        }

        public async Task<Result<IEnumerable<ActivityDay>>> GetAllActivityDays(Id<Dog> dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<IEnumerable<ActivityDay>>.Failure(ApiErrors.UserNotAuthorised);
            
            // This route is written inline instead of coming from RestEndpoints, so renaming
            // routes there will not update it.
            var result = await PerformGet($"api/Users/{_applicationState.UserId}/Dogs/{dogId.AsGuid}/AllActivityDays");
            
            return ExtractResponse<IEnumerable<Common.Legacy.DTO.ActivityDay>, IEnumerable<ActivityDay>>(result);
        }

        public async Task<Result<IEnumerable<ActivityBlock>>> GetAverageActivityBlocks(
            Id<Dog> dogId, UtcTime startTime, UtcTime endTime)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<IEnumerable<ActivityBlock>>.Failure(ApiErrors.UserNotAuthorised);

            // The dog id comes before the UtcTime bounds here, which is the reverse of
            // GetStepBlocks' parameter order.
            var result = await PerformGet(RestEndpoints.GetAverageActivityBlocks(_applicationState.UserId, dogId.AsGuid, startTime, endTime));
            return ExtractResponse<IEnumerable<Common.Legacy.DTO.ActivityBlock>, IEnumerable<ActivityBlock>>(result);
        }

        public async Task<Result<CombinedActivityDay>> GetCombinedActivityForADay(Id<Dog> dogId, Date day)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<CombinedActivityDay>.Failure(ApiErrors.UserNotAuthorised);

            // One day's page is fetched by the dog id and the single date.
            var result = await PerformGet(RestEndpoints.GetCombinedActivityForADay(_applicationState.UserId, dogId.AsGuid, day));
            // The page DTO is mapped as a whole into one CombinedActivityDay.
            return ExtractResponse<ActivityDayPageDto, CombinedActivityDay>(result);
        }

        /// <summary>
        /// Deserialises the body as TIn and maps it to TOut. IMap must have a mapping registered
        /// from TIn to TOut. On failure no mapping is attempted and the HTTP error is passed
        /// through.
        /// </summary>
        private Result<TOut> ExtractResponse<TIn, TOut>(Common.Client.Results.HttpResult result)
        {
            // On success, the body is read as a string, deserialised as TIn, mapped to TOut and
            // wrapped in a successful Result. Both type steps run in that order.
            if (result.Succeeded)
            {
                var stringContent = result.ContentAsString();
                var responseObject = _serialiser.Deserialise<TIn>(stringContent);
                var mapped = _mapper.MapTo<TOut>(responseObject);
                return Result.Success(mapped);
            }

            // Failure carries the HTTP result's own error unchanged, so callers see the transport
            // error rather than a mapping error.
            return Result<TOut>.Failure(result.Error.Value);
        }
    }
}
