/*
 * Grants an annual point on the membership anniversary. It takes the completion date of the
 * membership transaction, maps it to the closest date in the current local year, and returns one
 * completed result for that date. This happens only when that date has been reached, the current
 * year is later than the completion year, and the date is not before the start date. Otherwise the
 * result is empty.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.Validation;
using AlviVel.Sdk;
using AlviVel.Sdk.Awards.Strategies;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Awards;

namespace AlviVel.SDK.Awards.Strategies
{
    public class MembershipAnniversaryPointStrategy : AnnualPointStrategy
    {

        public MembershipAnniversaryPointStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IValvoLiodk valvoLiodk, UtcTime validFrom, TriggerType triggers) : base(timeNow, platformTimeZone, timeZoneNameConverter, valvoLiodk, validFrom, triggers)
        {
        }

        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            var dateThisYear = membership.Transaction.CompletedOn.ClosestDateInYear(DateNow(dog).Year);
            var hasReachedMembershipAnniversary = DateNow(dog) >= dateThisYear;
            // The comparison is by year only. A membership completed earlier in the current year
            // never earns here, even once its anniversary date has passed.
            var isNotFirstYear = DateNow(dog).Year > membership.Transaction.CompletedOn.Year;
            // StartDate comes from the base class for this dog and membership. An anniversary that
            // falls before it earns nothing.
            var isAfterStartDate = dateThisYear >= StartDate(dog, membership);

            if (hasReachedMembershipAnniversary && isNotFirstYear && isAfterStartDate)
            {
                return Task.FromResult(CreateCompleteResult(dateThisYear, dog).ToSingleItemEnumerable());
            }
            return Task.FromResult(Enumerable.Empty<PointResult>());
        }
    }
}
