/*
 * Awards one point result for each activity day on which the dog's own goal was achieved. Only
 * days on or after the later of the strategy's valid-from date and the membership start count.
 * Each result is valid for exactly that local day.
 */
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain;
using AlviVel.Common.Life;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Legacy;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public class DailyGoalStrategy : DailyPointStrategy
    {
        private readonly IActivityDayDataAccessor _activityDayDataAccessor;

        /// <summary>
        /// It is fixed to end-of-day triggers and a one-day span. This class builds its own ranges
        /// rather than calling the base's single-day result.
        /// </summary>
        public DailyGoalStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, IActivityDayDataAccessor activityDayDataAccessor, UtcTime validFrom, IMembershipProvider membershipProvider) : base(timeNow, platformTimeZone, timeZoneNameConverter, lifeRetrievalService, validFrom, TriggerType.EndOfDay, 1, membershipProvider)
        {
            _activityDayDataAccessor = activityDayDataAccessor;
        }

        protected override async Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // This is the later of the valid-from local date and the membership start date, so
            // days before either date earn nothing.
            Date earliestAllowedDate = StartDate(dog, membership);
            IEnumerable<ActivityDay> activityDays = await _activityDayDataAccessor.GetActivityDays(dog);
            // Every stored activity day is read and filtered here. A day both before the start
            // date and goal-achieved still yields nothing.
            return activityDays.Where(delegate(ActivityDay ad)
            {
                return ad.Date >= earliestAllowedDate && ad.UserGoalAchieved;
            }).Select(delegate(ActivityDay ad)
            {
                // The event time is the local start of the activity day, converted to UTC.
                UtcTime eventTime = ad.Date.UtcTimeStartOfDay(DogTimeZone(dog));
                // The valid range spans the whole local day, from start of day to end of day in
                // the dog's zone.
                UtcTimeRange validRange = new UtcTimeRange(ad.Date.UtcTimeStartOfDay(DogTimeZone(dog)), ad.Date.UtcTimeEndOfDay(DogTimeZone(dog)));
                return PointResult.Complete(eventTime, validRange);
            });
        }
    }
}
