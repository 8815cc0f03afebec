/*
 * Returns a dog's activity days that fall within a filter's date range and contain at least one
 * block. It reads the full history from the activity-days cache and passes that cache's error
 * through unchanged on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Filters;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.Services.Summary
{
    public class DaysInRangeService : IDaysInRangeService
    {
        private readonly IAllActivityDaysCache _allActivityDaysCache;

        public DaysInRangeService(IAllActivityDaysCache allActivityDaysCache) {
            _allActivityDaysCache = allActivityDaysCache;
        }

        public async Task<Result<IEnumerable<ActivityDay>>> Get(Dog dog, DataFilter dataFilter)
        {
            Result<IEnumerable<ActivityDay>> activityHistory = await _allActivityDaysCache.Get(dog.Id.ToId<Dog>());

            if (activityHistory.Failed)
            {
                return Result<IEnumerable<ActivityDay>>.Failure(activityHistory.Error.Value);
            }

            // Both range ends are inclusive and days with zero blocks are dropped: with To set to
            // day 7, a day-7 entry with 3 blocks is kept but one with 0 is not. The Where is lazy,
            // so the filter runs when the caller enumerates the result.
            IEnumerable<ActivityDay> filteredDays = activityHistory.Data.Value
                .Where(day => day.Date >= dataFilter.From && day.Date <= dataFilter.To && day.Blocks > 0);

            return Result.Success(filteredDays);
        }
    }
}
