/*
 * Grants one completed point per call for the local day that holds the current UTC time. The range
 * runs from the start of that local date to the start of the date _daysToAdd days later. Both ends
 * are converted back to UTC in the dog's time zone.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.Validation;
using AlviVel.Sdk;

namespace AlviVel.SDK.Awards.Strategies
{
    public class DailyPointStrategy : PointsStrategy
    {
        private readonly int _daysToAdd;

        public DailyPointStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IValvoLiodk valvoLiodk, UtcTime validFrom, TriggerType triggers, int daysToAdd) : base(timeNow, platformTimeZone, timeZoneNameConverter, valvoLiodk, validFrom, triggers)
        {
            // This sets the width of the range. A value of 1 covers one whole local day, from
            // midnight to the next midnight. With 0, start and end are equal.
            _daysToAdd = daysToAdd;
        }

        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            return Task.FromResult(GetPointResultForDay(dog, TimeNow.UtcNow).ToSingleItemEnumerable());
        }

        /// <summary>
        /// The point is stamped with the given utcTime, not with the start of the day. Only the
        /// range is aligned to local midnights.
        /// </summary>
        protected PointResult GetPointResultForDay(Dog dog, UtcTime utcTime)
        {
            var timeZone = DogTimeZone(dog);
            var date = utcTime.ToLocalTime(timeZone).Date;
            return PointResult.Complete(utcTime, new UtcTimeRange(date.UtcTimeStartOfDay(timeZone), date.AddDays(_daysToAdd).UtcTimeStartOfDay(timeZone)));
        }
    }
}
