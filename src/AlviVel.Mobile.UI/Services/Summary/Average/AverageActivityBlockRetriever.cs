/*
 * Fetches average activity blocks that cover a set of days for one dog. It orders the days by date
 * and turns the first and last into UTC bounds in the dog's time zone. It then queries the average
 * block cache for the current user with a timeout. Empty input and failed results both come back
 * as a successful empty list. Only a timeout or an exception produces a Failure, each with its own
 * error code.
 */
using AlviVel.Common.Error;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;
using AlviVel.Common.Extensions;
using AlviVel.Sdk.Configuration;
using AlviVel.Sdk.Extensions;
using AlviVel.Mobile.Utilities.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;
using Dog = AlviVel.Common.Domain.Dog;
using User = AlviVel.Common.Domain.User;

namespace AlviVel.Mobile.UI.Services.Summary.Average
{
    public class AverageActivityBlockRetriever : IAverageActivityBlockRetriever, IBlockRetriever<IEnumerable<ActivityDay>>
    {
        private readonly IAverageActivityBlockCache _averageActivityBlockCache;
        private readonly IApplicationState _applicationState;
        private readonly ITimeZoneInfoGetter _timeZoneInfoGetter;
        private readonly ILogger _logger;

        public AverageActivityBlockRetriever(
            IAverageActivityBlockCache alvivelApiService,
            IApplicationState applicationState,
            ITimeZoneInfoGetter timeZoneInfoGetter,
            ILogger logger)
        {
            _averageActivityBlockCache = alvivelApiService;
            _applicationState = applicationState;
            _timeZoneInfoGetter = timeZoneInfoGetter;
            _logger = logger;
        }

        public async Task<Result<IEnumerable<ActivityBlock>>> Get(IEnumerable<ActivityDay> days, Dog dog)
        {
            try
            {
                // This single empty success value serves both the no-days case and the replacement
                // for a failed lookup.
                var empty = Result.Success((IEnumerable<ActivityBlock>)new List<ActivityBlock>());

                if (!days.Any())
                {
                    return empty;
                }

                // The days are sorted because callers may pass them in any order. For example,
                // days 3, 1 and 2 give a window from the start of day 1 to the end of day 3.
                var orderedList = days.OrderBy(x => x.Date).ToList();

                // Both bounds use the dog's time zone, so the window follows the dog's local days
                // rather than UTC days.
                var startTime = orderedList.First().Date.UtcTimeStartOfDay(_timeZoneInfoGetter.GetTimeZoneInfoWtihDefaults(dog));
                var endTime = orderedList.Last().Date.UtcTimeEndOfDay(_timeZoneInfoGetter.GetTimeZoneInfoWtihDefaults(dog));

                var averageActivityBlocks = await _averageActivityBlockCache.Get(_applicationState.UserId.ToId<User>(), dog.Id.ToId<Dog>(), startTime, endTime)
                    .TimeoutAfter(TimingConfiguration.Activity.ActivityBlockGraphTimeout, "The operation");

                // A result that did not succeed is swapped for the empty list, so callers cannot
                // tell a failed lookup from a window with no blocks.
                return averageActivityBlocks.Succeeded ? averageActivityBlocks : empty;
            }
            catch (TimeoutException)
            {
                // A TimeoutException gets its own error code, separate from the general failure
                // below, though both carry the same message text.
                return Result<IEnumerable<ActivityBlock>>.Failure(E.Define("AverageActivityBlocksRetrievalTimeout", "Unable to retrieve the average activity blocks in a reasonable time"));
            }
            catch (Exception exc)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(exc)));

                return Result<IEnumerable<ActivityBlock>>.Failure(E.Define("AverageActivityBlocksRetrievalGeneralFailure", "Unable to retrieve the average activity blocks in a reasonable time"));
            }
        }
    }
}
