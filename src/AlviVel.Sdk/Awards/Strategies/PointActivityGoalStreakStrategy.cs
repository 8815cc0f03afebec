/*
 * Awards points for activity goal streaks. It asks the goal streak algorithm for every streak from
 * the goal streak badge sequence's start date up to today, in the dog's time zone. It keeps the
 * streaks long enough to meet the target and turns each one into a completed point result.
 * Membership lookup, the start-date cutoff and the choice of time zone come from the
 * PointsStrategy base, which calls CalculateWithMembership only after those checks pass.
 */
namespace AlviVel.SDK.Awards.Strategies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using AlviVel.Common.Algorithms;
    using AlviVel.Common.Awards;
    using AlviVel.Common.Awards.Strategies;
    using AlviVel.Common.Domain;
    using AlviVel.Common.Domain.Badges;
    using AlviVel.Common.Domain.Life;
    using AlviVel.Common.Extensions;
    using AlviVel.Common.Support.Ranges;
    using AlviVel.Common.Time;
    using AlviVel.Common.Timezone;
    using AlviVel.Common.Typing;
    using AlviVel.Sdk;

    public class PointActivityGoalStreakStrategy : PointsStrategy
    {
        private readonly UtcTime ActivityGoalStreakStartTime;
        private readonly IGoalStreakAlgorithm _goalStreakAlgorithm;
        private readonly ITimeNow _timeNow;

        public PointActivityGoalStreakStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter,
            IValvoLiodk valvoLiodk, UtcTime validFrom, IGoalStreakAlgorithm goalStreakAlgorithm)
            : base(timeNow, platformTimeZone, timeZoneNameConverter, valvoLiodk, validFrom, TriggerType.GoalStreak)
        {
            if (timeNow == null)
            {
                throw new ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }

            if (platformTimeZone == null)
            {
                throw new ArgumentNullException("platformTimeZone", "[NullGuard] platformTimeZone is null.");
            }

            if (timeZoneNameConverter == null)
            {
                throw new ArgumentNullException("timeZoneNameConverter", "[NullGuard] timeZoneNameConverter is null.");
            }

            if (valvoLiodk == null)
            {
                throw new ArgumentNullException("valvoLiodk", "[NullGuard] valvoLiodk is null.");
            }

            if (validFrom == null)
            {
                throw new ArgumentNullException("validFrom", "[NullGuard] validFrom is null.");
            }

            if (goalStreakAlgorithm == null)
            {
                throw new ArgumentNullException("goalStreakAlgorithm", "[NullGuard] goalStreakAlgorithm is null.");
            }

            // The search window starts at the goal streak badge sequence's ValidFrom, not at the
            // validFrom argument; the base class keeps that argument and it still limits awards
            // through StartDate.
            ActivityGoalStreakStartTime = HardCodedBadgeSequences.GoalStreakBadgeSequence().ValidFrom;
            _timeNow = timeNow;
            _goalStreakAlgorithm = goalStreakAlgorithm;
        }

        protected override async Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject targetValue)
        {
            var date = ActivityGoalStreakStartTime.ToLocalTime(DogTimeZone(dog)).Date;
            var target = Target(targetValue);
            var allStreaks = await _goalStreakAlgorithm.GoalStreaks(dog, date, _timeNow.DateNow(DogTimeZone(dog)));
            // A streak qualifies only if it has at least target days and the day it reached the
            // target falls on or after StartDate; the streak's own start date is not compared.
            var earnedGoalStreaks = allStreaks.All.Where((gs) => gs.NumberOfDays >= target && (gs.AchievedOn(target).Value >= StartDate(dog, membership)));
            // The sequence is deferred, so the filter and point creation run again each time the
            // caller enumerates the results.
            var results = earnedGoalStreaks.Select((gs) => CreatePointResult(gs, target, dog));

            return results;
        }

        private PointResult CreatePointResult(GoalStreak goalStreak, int days, Dog dog)
        {
            var tz = this.DogTimeZone(dog);
            // Points are dated at the start of the day the target was reached, in the dog's time
            // zone. The range spans the whole streak, from the start of its first day to the end
            // of its completion day.
            var awardedOn = goalStreak.AchievedOn(days).Value.UtcTimeStartOfDay(tz);
            var range = new UtcTimeRange(goalStreak.StartedOn.UtcTimeStartOfDay(tz),goalStreak.CompletedOn.UtcTimeEndOfDay(tz));

            return PointResult.Complete(awardedOn, range);
        }

        private int Target(RuntimeTypedObject targetValue)
        {
            // The runtime-typed target is read as an Int32 day count.
            return targetValue.As<System.Int32>();
        }
    }
}
