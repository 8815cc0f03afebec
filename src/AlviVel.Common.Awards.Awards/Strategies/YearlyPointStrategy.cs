/*
 * Produces a single complete point result covering whole years from the dog's current local day,
 * through a CalculateWithMembership override that receives the dog's membership. The trigger type
 * and year count come from the constructor, so one class serves several tariff kinds.
 */
using System.Threading.Tasks;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Domain;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    using System.Collections.Generic;

    public class YearlyPointStrategy : PointsStrategy
    {
        private readonly int _yearsToAdd;
        private readonly ITimeNow _timeNow;
        private readonly TriggerType _triggerType;

        public YearlyPointStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, UtcTime validFrom, TriggerType triggers, int yearsToAdd, IMembershipProvider membershipProvider)
            : base(timeNow, platformTimeZone, timeZoneNameConverter, lifeRetrievalService, validFrom, triggers, membershipProvider)
        {
            _yearsToAdd = yearsToAdd;
            _timeNow = timeNow;
            _triggerType = triggers;
        }

        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // A DogBirthday trigger short-circuits to an empty sequence, so this method yields no
            // points for it.
            if (_triggerType == TriggerType.DogBirthday)
            {
                return Task.FromResult(System.Linq.Enumerable.Empty<PointResult>());
            }

            var timeZoneInfo = DogTimeZone(dog);
            var date = _timeNow.DateNow(timeZoneInfo);
            var start = date.UtcTimeStartOfDay(timeZoneInfo);
            // For a dog whose local date is D and one year to add, the range runs from D's local
            // midnight to the local midnight of D plus one year, both in UTC.
            var end = date.AddYears(_yearsToAdd).UtcTimeStartOfDay(timeZoneInfo);

            return Task.FromResult(PointResult.Complete(start, new UtcTimeRange(start, end)).ToSingleItemEnumerable());
        }
    }
}
