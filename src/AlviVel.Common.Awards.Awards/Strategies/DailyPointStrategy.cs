/*
 * Awards at most one point result, stamped with the current UTC time and valid for a span of whole
 * local days starting on today's local date. Membership gating and the start-date check are done
 * by the base class before this runs. The span length comes from the constructor.
 */
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Domain;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public class DailyPointStrategy : PointsStrategy
    {
        /// <summary>
        /// This is the number of local days the valid range covers, counted from the event's local
        /// date.
        /// </summary>
        private readonly int _daysToAdd;
        private readonly TriggerType _triggerType;

        public DailyPointStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, UtcTime validFrom, TriggerType triggers, int daysToAdd, IMembershipProvider membershipProvider)
            : base(timeNow, platformTimeZone, timeZoneNameConverter, lifeRetrievalService, validFrom, triggers, membershipProvider)
        {
            _daysToAdd = daysToAdd;
            _triggerType = triggers;
        }

        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // This is an exact equality test, not a flag test. A strategy configured only for
            // attempted monitor events yields nothing, but one combining it with other flags still
            // awards.
            if (_triggerType == TriggerType.AttemptedMonitorEvent)
            {
                return Task.FromResult(Enumerable.Empty<PointResult>());
            }

            // The point is tied to the moment of calculation, so the day awarded depends on when
            // the trigger runs.
            return Task.FromResult(GetPointResultForDay(dog, TimeNow.UtcNow).ToSingleItemEnumerable());
        }

        /// <summary>
        /// The UTC time is first mapped to the dog's local date. The range runs from that date's
        /// local midnight to local midnight daysToAdd days later. With daysToAdd 1 this is one day;
        /// with 7 it is the week starting on that date.
        /// </summary>
        protected PointResult GetPointResultForDay(Dog dog, UtcTime utcTime)
        {
            var dogTimeZone = DogTimeZone(dog);
            var date = utcTime.ToLocalTime(dogTimeZone).Date;
            return PointResult.Complete(utcTime,  new UtcTimeRange(date.UtcTimeStartOfDay(dogTimeZone), (date.AddDays(_daysToAdd)).UtcTimeStartOfDay(dogTimeZone)));
        }
    }
}
