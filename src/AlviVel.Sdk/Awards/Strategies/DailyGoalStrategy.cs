/*
 * Grants one completed point for each activity day on which the dog met its own goal, from the
 * membership-based start date onward. Each result is stamped at the start of that day in the dog's
 * time zone, and its range runs from the day's start to its end. The single-day calculation of
 * DailyPointStrategy is replaced; only the trigger set and the day count of 1 are passed to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.Validation;
using AlviVel.Sdk;

namespace AlviVel.SDK.Awards.Strategies
{
    public class DailyGoalStrategy : DailyPointStrategy
    {
        private readonly IActivityDayDataAccessor _activityDayDataAccessor;

        public DailyGoalStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IValvoLiodk valvoLiodk, IActivityDayDataAccessor activityDayDataAccessor, UtcTime validFrom) : base(timeNow, platformTimeZone, timeZoneNameConverter, valvoLiodk, validFrom, TriggerType.AllTriggers, 1)
        {
            _activityDayDataAccessor = Guard.AgainstNull(activityDayDataAccessor, nameof(activityDayDataAccessor));
        }

        protected override async Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            var earliestAllowedDate = StartDate(dog, membership);
            var activityDays = await _activityDayDataAccessor.GetActivityDays(dog);
            // Days before StartDate, and days without UserGoalAchieved, yield nothing. Where and
            // Select are deferred, so the filter and DogTimeZone run only when the caller
            // enumerates the results.
            return activityDays
                .Where(ad => ad.Date >= earliestAllowedDate && ad.UserGoalAchieved)
                .Select(ad =>
                    PointResult.Complete(ad.Date.UtcTimeStartOfDay(DogTimeZone(dog)), new UtcTimeRange(ad.Date.UtcTimeStartOfDay(DogTimeZone(dog)), ad.Date.UtcTimeEndOfDay(DogTimeZone(dog)))));
        }
    }
}
