/*
 * Gets points and tariff pages and points transactions grouped by month, and triggers points
 * awarding for one of the current user's dogs. Every method returns UserNotAuthorised before any
 * request when no credentials are stored. It then sends the request through the inherited
 * PerformGet or PerformPost and converts the reply with ExtractResponse. The two page requests
 * first read the display scale on the main thread. They pass it to the endpoint together with the
 * user id and the culture name.
 */
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.AwardService.Core.Awarding;
using AlviVel.AwardService.DataTransfer;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Error.Errors;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.DeviceDisplay;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.State;
using AlviVel.Sdk.ClientApi;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Award
{
    public class AwardClientApi : AlviVelApiBase, IAwardClientApi
    {
        private readonly ICultureAccessor _cultureAccessor;
        /// <summary>
        /// Holds the UserId that scopes each award endpoint.
        /// </summary>
        private readonly IApplicationState _applicationState;
        /// <summary>
        /// Read only inside main-thread callbacks, for its Scale.
        /// </summary>
        private readonly IDeviceDisplay _deviceDisplay;
        /// <summary>
        /// Runs the Scale read on the main thread; each page method awaits it before building its
        /// request.
        /// </summary>
        private readonly IMainThreadInvoker _mainThreadInvoker;

        public AwardClientApi(
            IAlviVelHttpClient httpClient,
            IStored<ITokenAuthCredentials> storedAuthCredentials, 
            ISerialisation serialiser, 
            ILogger logger, 
            ICultureAccessor cultureAccessor,
            IApplicationState applicationState,
            IDeviceDisplay deviceDisplay,
            IMainThreadInvoker mainThreadInvoker)
            : base(httpClient, storedAuthCredentials, serialiser, logger)
        {
            _cultureAccessor = cultureAccessor;
            _applicationState = applicationState;
            _deviceDisplay = deviceDisplay;
            _mainThreadInvoker = mainThreadInvoker;
        }

        public async Task<Result<Maybe<LifePageDto>>> GetPointsPage(Guid dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<Maybe<LifePageDto>>.Failure(ApiErrors.UserNotAuthorised);

            // Captured by the lambda below, so the value set on the main thread is the one placed
            // in the request.
            double displayDensity = 0;
            // Scale is read on the main thread, and the request below waits until it has been read.
            await _mainThreadInvoker.InvokeOnMainThreadAsync(() =>
            {
                displayDensity = _deviceDisplay.Scale;
            });

            var result = await PerformGet(
                AwardRestEndpoints.GetPointsPage(_applicationState.UserId, dogId, displayDensity, _cultureAccessor.GetCurrentCulture().Name));
            return ExtractResponse<Maybe<LifePageDto>>(result);
        }

        public async Task<Result<TariffPageDto>> GetTariffPage(Guid dogId)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<TariffPageDto>.Failure(ApiErrors.UserNotAuthorised);

            // Same main-thread read as in GetPointsPage; the request waits until it has run.
            double displayDensity = 0;
            await _mainThreadInvoker.InvokeOnMainThreadAsync(() =>
            {
                displayDensity = _deviceDisplay.Scale;
            });

            var result = await PerformGet(
                AwardRestEndpoints.GetTariffPage(_applicationState.UserId, dogId, displayDensity, _cultureAccessor.GetCurrentCulture().Name));
            return ExtractResponse<TariffPageDto>(result);
        }

        /// <summary>
        /// Returns MonthDto entries for the range from startDate to endDate; both dates and the
        /// culture name go into the endpoint.
        /// </summary>
        public async Task<Result<IList<MonthDto>>> GetPointsTransactionsByTime(Guid dogId, Date startDate, Date endDate)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result<IList<MonthDto>>.Failure(ApiErrors.UserNotAuthorised);
            
            var result = await PerformGet(AwardRestEndpoints.GetTransactions(_applicationState.UserId, dogId, startDate, endDate, _cultureAccessor.GetCurrentCulture().Name));
            return ExtractResponse<IList<MonthDto>>(result);
        }

        public async Task<Result> TriggerPointsAwarding(Guid dogId, TriggerType trigger)
        {
            if (!_storedAuthCredentials.HasStoredValue)
                return Result.Failure(ApiErrors.UserNotAuthorised);

            var userId = _applicationState.UserId;
            
            // EarliestUtcTime is left as Nothing, so the trigger sent from here carries no
            // earliest time.
            var triggerDto = new TriggerDto 
                { 
                    DogId = dogId, 
                    EarliestUtcTime = Maybe<UtcTime>.Nothing, 
                    TriggerType = trigger, 
                    UserId = userId 
                };
            // AwardPoints is a fixed endpoint; the user and the dog travel in the body rather than
            // in the path.
            var result = await PerformPost(
                AwardRestEndpoints.AwardPoints, 
                triggerDto);
            
            // The non-generic ExtractResponse gives a plain Result, because no payload is read
            // back.
            var response = ExtractResponse(result);
            if (!response.Succeeded)
            {
                // A failure is logged with the sent DTO and the response, then still returned so
                // the caller sees the same failure.
                _logger.Log(LogEntry.Error(this, LogData.Create("Failed to award points", new object[] { triggerDto, response })));
            }
            return response;
        }
    }
}
