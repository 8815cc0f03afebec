/*
 * Awards one point result for each goal streak that reached a target number of days. The streak
 * algorithm searches from the local date of the goal-streak badge sequence's valid-from time up to
 * today in the dog's zone. It keeps streaks whose target day falls on or after the start date from
 * the base class. Each result is valid across the whole streak, from its first local day to its
 * last.
 */
using AlviVel.Common.Domain;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using AlviVel.Common.Life;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Domain.Badges;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public class PointActivityGoalStreakStrategy : PointsStrategy
    {
        private readonly IGoalStreakAlgorithm _goalStreakAlgorithm;
        private readonly ITimeNow _timeNow;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;

        /// <summary>
        /// The search start comes from the goal-streak badge sequence, not from this strategy's own
        /// validFrom. That validFrom only limits which achievements count, through StartDate.
        /// </summary>
        private readonly UtcTime ActivityGoalStreakStartTime = HardCodedBadgeSequences.GoalStreakBadgeSequence().ValidFrom;

        public PointActivityGoalStreakStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, UtcTime validFrom, IGoalStreakAlgorithm goalStreakAlgorithm, IMembershipProvider membershipProvider) : base(timeNow, platformTimeZone, timeZoneNameConverter, lifeRetrievalService, validFrom, TriggerType.EndOfDay, membershipProvider)
        {
            _timeNow = timeNow;
            _platformTimeZone = platformTimeZone;
            _timeZoneNameConverter = timeZoneNameConverter;
            _goalStreakAlgorithm = goalStreakAlgorithm;
        }

        protected override async Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject targetValue)
        {
            Date firstPossibleCompleteActivityGoalDate = ActivityGoalStreakStartTime.ToLocalTime(DogTimeZone(dog)).Date;
            // This resolves to the same zone as DogTimeZone; both fall back to the platform zone.
            TimeZoneInfo dateTimeZone = dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
            Date dateNow = _timeNow.DateNow(dateTimeZone);
            int target = Target(targetValue);
            IGoalStreaks goalStreaks = await _goalStreakAlgorithm.GoalStreaks(dog, firstPossibleCompleteActivityGoalDate, dateNow);
            // For example, with target 7 a 10-day streak yields one result and a 5-day streak
            // yields none. The length test runs first, so AchievedOn(target).Value is read only
            // for streaks long enough to have reached the target.
            return goalStreaks.All.Where(delegate(GoalStreak gs)
            {
                return gs.NumberOfDays >= target && gs.AchievedOn(target).Value >= StartDate(dog, membership);
            }).Select(delegate(GoalStreak gs)
            {
                return CreatePointResult(gs, target, dog);
            });
        }

        private PointResult CreatePointResult(GoalStreak goalStreak, int days, Dog dog)
        {
            TimeZoneInfo dateTimeZone = DogTimeZone(dog);
            // The event time is the local start of the day the streak reached the requested number
            // of days.
            UtcTime eventTime = goalStreak.AchievedOn(days).Value.UtcTimeStartOfDay(dateTimeZone);
            // The valid range covers the whole streak, from the local start of its first day to
            // the local end of its last day.
            UtcTimeRange validRange = new UtcTimeRange(goalStreak.StartedOn.UtcTimeStartOfDay(dateTimeZone), goalStreak.CompletedOn.UtcTimeEndOfDay(dateTimeZone));
            return PointResult.Complete(eventTime, validRange);
        }

        /// <summary>
        /// The target value must hold an int, meaning a number of days.
        /// </summary>
        private int Target(RuntimeTypedObject targetValue)
        {
            return targetValue.As<int>();
        }
    }
}
