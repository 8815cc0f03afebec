/*
 * Reports badge progress toward a goal streak whose target is a number of days. The dog's time
 * zone, or the platform zone if the dog has none, fixes "today" and the local date where the
 * streak search starts. The goal streak algorithm returns the streaks in that window. Its best
 * streak decides whether the badge is complete, and its current streak measures partial progress.
 * The strategy responds only to end-of-day triggers.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public class ActivityGoalStreakStrategy : BadgeStrategy
    {
        private readonly UtcTime _badgeValidFrom;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IGoalStreakAlgorithm _goalStreakAlgorithm;
        private readonly ITimeNow _timeNow;

        public ActivityGoalStreakStrategy(UtcTime badgeValidFrom, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IGoalStreakAlgorithm goalStreakAlgorithm, ITimeNow timeNow) : base(TriggerType.EndOfDay)
        {
            _badgeValidFrom = badgeValidFrom;
            _platformTimeZone = platformTimeZone;
            _timeZoneNameConverter = timeZoneNameConverter;
            _goalStreakAlgorithm = goalStreakAlgorithm;
            _timeNow = timeNow;
        }

        public override async Task<Progress> Calculate(Dog dog, RuntimeTypedObject targetValue)
        {
            var target = Target(targetValue);

            // A dog without a resolvable time zone setting uses the platform time zone, so the
            // date boundaries below always have a zone.
            var dogTimeZone = dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
            var dateNow = _timeNow.DateNow(dogTimeZone);

            // The search window runs from the local date of the badge's valid-from time through
            // the dog's current local date.
            var goalStreaks = await _goalStreakAlgorithm.GoalStreaks(dog, _badgeValidFrom.ToLocalTime(dogTimeZone).Date, dateNow);

            var bestStreak = goalStreaks.Best;
            var progressPercentage = 0.0;
            // If there is no best streak at all, the result stays at 0 progress with the full
            // target remaining.
            var remainingStreakDays = target; // default to achieving the whole thing again

            if (bestStreak.HasValue)
            {
                // Partial progress comes from the current streak, not the best one. For example,
                // with target 7, best 5 and current 3, remaining is 7 - 3 = 4 and progress is 3/7
                // ≈ 0.43. With no current streak, both use 0.
                if (bestStreak.Value.NumberOfDays < target)  // current best isn't enough to achieve the target streak
                {
                    var currentStreak = goalStreaks.Current;
                    var currentStreakDays = currentStreak.HasValue ? currentStreak.Value.NumberOfCurrentStreakDays : 0;
                    remainingStreakDays = target - currentStreakDays;
                    progressPercentage = (double)currentStreakDays / target;
                }
                else if (bestStreak.Value.NumberOfDays >= target) // past target streak
                {
                    // Once any streak has reached the target, the badge stays complete even if the
                    // current streak has since broken.
                    remainingStreakDays = 0;
                    progressPercentage = 1.0;
                }
            }

            return new Progress(progressPercentage, new RuntimeTypedObject(remainingStreakDays));
        }

        private int Target(RuntimeTypedObject targetValue)
        {
            return targetValue.As<int>();
        }
    }
}
