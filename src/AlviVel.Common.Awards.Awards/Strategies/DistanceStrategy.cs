/*
 * Reports badge progress toward a total distance target. It sums the recorded distance of the
 * dog's activity days, from the local date of the badge's valid-from time through today in the
 * dog's zone. It compares the sum with the target, which is read as a Distance. The result carries
 * a fraction between 0 and 1 and the remaining distance.
 */
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public class DistanceStrategy : BadgeStrategy
    {
        private readonly ITimeNow _timeNow;
        private readonly UtcTime _badgeValidFrom;
        private readonly IActivityDayDataAccessor _activityDayDataAccessor;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;

        public DistanceStrategy(ITimeNow timeNow, UtcTime badgeValidFrom, IActivityDayDataAccessor activityDayDataAccessor, ITimeZoneNameConverter timeZoneNameConverter, IPlatformTimeZone platformTimeZone) : base(TriggerType.EndOfDay)
        {
            _timeNow = timeNow;
            _badgeValidFrom = badgeValidFrom;
            _activityDayDataAccessor = activityDayDataAccessor;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
        }

        /// <summary>
        /// The target value must hold a Distance; As&lt;Distance&gt; performs the conversion.
        /// </summary>
        public override async Task<Progress> Calculate(Dog dog, RuntimeTypedObject targetValue)
        {
            var target = Target(targetValue);
            var activityDays = await _activityDayDataAccessor.GetActivityDays(dog);
            // The dog's zone, or the platform zone, fixes both ends of the counting window.
            var timeZoneInfo = dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
            
            // Both bounds are inclusive. The descending date order does not affect the sum taken
            // below.
            var validActivityDays = activityDays.Where(d => d.Date >= _badgeValidFrom.ToLocalTime(timeZoneInfo).Date && d.Date <= _timeNow.DateNow(timeZoneInfo)).OrderByDescending(d => d.Date).ToList();
            
            // Each day's TotalDistance is treated as metres when summed.
            var totalDistance = TotalDistance(validActivityDays);
            var progressPercent = 0D;

            // This default stays in place when nothing has been recorded, giving 0 progress and
            // the whole target remaining.
            var remainingDistance = target; // default to achieving the whole thing again
            // Comparisons are made in metres so that targets stored in other units compare
            // correctly.
            if(totalDistance.In(DistanceUnit.Metre) > 0)
            {                
                // For example, a 10 km target with 4000 m walked gives a remaining distance of 10
                // km − 4000 m = 6 km and progress of 4000 / 10000 = 0.4.
                if (totalDistance.In(DistanceUnit.Metre) < target.In(DistanceUnit.Metre))
                {
                    remainingDistance = target - totalDistance;
                    progressPercent = totalDistance.In(DistanceUnit.Metre) / target.In(DistanceUnit.Metre);
                }
                else // past target distance
                {
                    // Meeting or exceeding the target clamps the remaining distance to zero and
                    // the progress to 1.
                    remainingDistance = Distance.From(DistanceUnit.Metre, 0);
                    progressPercent = 1.0;
                }
            }

            return new Progress(progressPercent, new RuntimeTypedObject(remainingDistance));
        }

        private Distance Target(RuntimeTypedObject targetValue)
        {
            return targetValue.As<Distance>();
        }

        /// <summary>
        /// The summed value is wrapped as metres, whatever the source unit is labelled.
        /// </summary>
        private Distance TotalDistance(List<ActivityDay> activityDays)
        {
            var totalMetres = activityDays.Sum(d => d.TotalDistance);
            return Distance.From(DistanceUnit.Metre, totalMetres);
        }
    }
}
