/*
 * Works out progress toward a goal-streak badge whose target is a number of days. It takes the
 * dog's time zone, asks the streak algorithm for the streaks between the badge's local start date
 * and today, and compares the best streak with the target. The result is a Progress holding a
 * fraction and the days still needed.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.Validation;
using AlviVel.Maybe;

namespace AlviVel.SDK.Awards.Strategies
{
    public class ActivityGoalStreakStrategy : BadgeStrategy
    {
        private readonly UtcTime _badgeValidFrom;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IGoalStreakAlgorithm _goalStreakAlgorithm;
        private readonly ITimeNow _timeNow;
        public ActivityGoalStreakStrategy(UtcTime badgeValidFrom, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IGoalStreakAlgorithm goalStreakAlgorithm, ITimeNow timeNow) : base(TriggerType.AllTriggers)
        {
            _badgeValidFrom = Guard.AgainstNull(badgeValidFrom, nameof(badgeValidFrom));
            _platformTimeZone = Guard.AgainstNull(platformTimeZone, nameof(platformTimeZone));
            _timeZoneNameConverter = Guard.AgainstNull(timeZoneNameConverter, nameof(timeZoneNameConverter));
            _goalStreakAlgorithm = Guard.AgainstNull(goalStreakAlgorithm, nameof(goalStreakAlgorithm));
            _timeNow = Guard.AgainstNull(timeNow, nameof(timeNow));
        }

        public override async Task<Progress> Calculate(Dog dog, RuntimeTypedObject targetValue)
        {
            Guard.AgainstNull(dog, nameof(dog));
            Guard.AgainstNull(targetValue, nameof(targetValue));

            var target = Target(targetValue);
            // Uses the dog's own time zone when its settings yield one, and otherwise the platform
            // time zone.
            var timeZone = dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
            // The window runs from the local calendar date of _badgeValidFrom up to today's date,
            // both taken in the same zone.
            var goalStreaks = await _goalStreakAlgorithm.GoalStreaks(dog, _badgeValidFrom.ToLocalTime(timeZone).Date, _timeNow.DateNow(timeZone));
            var best = goalStreaks.Best;

            // With no best streak at all, these defaults stand: progress 0, and the full target
            // still needed.
            double progress = 0;
            var value = target;

            if (best.HasValue)
            {
                // Once the best streak falls short, progress comes from the current streak, not
                // the best. For example, target 10, best 6 and current 4 give value 6 and progress
                // 0.4. With no current streak, 0 is counted, so value equals the target.
                if (best.Value.NumberOfDays < target)
                {
                    var currentDidReachLength = goalStreaks.Current.Select(s => s.NumberOfCurrentStreakDays).OrElse(0);
                    value = target - currentDidReachLength;
                    progress = (double) currentDidReachLength / target;
                }
                else
                {
                    // Any best streak that has reached the target counts as done: nothing remains
                    // and progress is 1.
                    value = 0;
                    progress = 1;
                }
            }

            return new Progress(progress, new RuntimeTypedObject(value));
        }


        private int Target(RuntimeTypedObject targetValue)
        {
            // The target value must be convertible by As<int>.
            return targetValue.As<int>();
        }
    }
}
