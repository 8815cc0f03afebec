/*
 * Pulls a dog's step blocks from the API into the local step block repository. It asks only for
 * the span after the newest block already fetched from the server, up to now. It reports whether
 * any blocks arrived.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;
using AlviVel.Mobile.Database;
using AlviVel.Mobile.Database.Repositories;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using AlviVel.Sdk.Parts;

namespace AlviVel.Mobile.Services.Steps
{
    /// <inheritdoc cref="IStepsService"/>
    public class StepsService : IStepsService
    {
        public StepsService(
            IAlviVelDatabase alviVelDatabase,
            IAlviVelApiService alviVelApiService,
            IApplicationState applicationState,
            ITimeNow timeNow)
        {
            _stepBlockRepository = alviVelDatabase.StepBlockRepository;
            _alviVelApiService = alviVelApiService;
            _applicationState = applicationState;
            _timeNow = timeNow;

            // Earliest ValidFrom across all distance badge sequences, computed once per service
            // instance. It is used as the anchor for a first fetch.
            _distanceBadgesStartTime = BadgesSdkPart
                .GetDistanceBadgeSequences()
                .Select(b => b.ValidFrom)
                .Min();
        }

        /// <inheritdoc/>
        public async Task<bool> UpdateLocalStepsData(Guid dogId)
        {
            // Without both an auth id and a user id there is no one to fetch for, so it returns
            // false without calling the API.
            if (!_applicationState.HasUserId)
            {
                return false;
            }
            
            var userId = _applicationState.UserId;
            var lastTimeStampRetrievedFromServer = await _stepBlockRepository.GetTimestampOfLatestBlockRetrievedFromServer(dogId);
            // With no earlier server block, the fetch starts 14 days before the earliest badge
            // start. For example, a badge start on day 20 gives day 6.
            if (lastTimeStampRetrievedFromServer == null || lastTimeStampRetrievedFromServer == UtcTime.Undefined)
            {
                lastTimeStampRetrievedFromServer = _distanceBadgesStartTime.AddDays(-14);
            }
            else
            {
                // Starts one minute after the newest server block, so the range begins beyond what
                // is already stored.
                lastTimeStampRetrievedFromServer = lastTimeStampRetrievedFromServer.AddMinutes(1);
            }

            var stepBlocks = await _alviVelApiService.GetStepBlocksByTimestamp(userId, dogId, lastTimeStampRetrievedFromServer, _timeNow.UtcNow);
            
            // An empty API result leaves the repository untouched and yields false.
            if (stepBlocks.Any())
            {
                await _stepBlockRepository.InsertOrReplaceStepBlocks(stepBlocks, false);

                return true;
            }

            return false;
        }

        private readonly IStepBlockRepository _stepBlockRepository;
        private readonly IAlviVelApiService _alviVelApiService;
        private readonly IApplicationState _applicationState;
        private readonly ITimeNow _timeNow;

        /// <summary>
        /// The time at which we started recording the step data.
        /// </summary>
        private readonly UtcTime _distanceBadgesStartTime;
    }
}
