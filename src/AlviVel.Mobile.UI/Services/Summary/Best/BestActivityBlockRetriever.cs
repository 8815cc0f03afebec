/*
 * Looks up the activity blocks for the best day's date and the dog in a per-day cache, and returns
 * the cache's result unchanged when the lookup completes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Error;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.Services.Summary.Best
{
    /// <summary>
    /// Loads the activity blocks of the best day, turning any exception into a failed result.
    /// </summary>
    public class BestActivityBlockRetriever : IBestActivityBlockRetriver
    {
        private IActivityBlocksForDayCache _activityBlocksForDayCache;
        
        public BestActivityBlockRetriever(IActivityBlocksForDayCache activityBlocksForDayCache) {
            _activityBlocksForDayCache = activityBlocksForDayCache;
        }

        public async Task<Result<IEnumerable<ActivityBlock>>> Get(ActivityDay bestDay, Dog dog)
        {
            try
            {
                // Awaiting inside the try lets an exception thrown while the cache task runs be
                // caught here, as is a null day's NullReferenceException.
                return await _activityBlocksForDayCache.Get(bestDay.Date, dog);
            }
            catch (Exception)
            {
                // Every caught exception maps to this one fixed error, whatever its type.
                return Result<IEnumerable<ActivityBlock>>.Failure(E.Define(
                    "BestDayActivityBlocksRetrievalGeneralFailure",
                    "Unable to retrieve the best day activity blocks"));
            }
        }
    }
}
