/*
 * Awards a yearly point on the anniversary of the membership start date, once per calendar year,
 * within the year's valid range built by the annual base class.
 */
using System.Collections.Generic;
using System.Linq;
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
    public class MembershipAnniversaryPointStrategy : AnnualPointStrategy
    {
        public MembershipAnniversaryPointStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, UtcTime validFrom, TriggerType triggers, IMembershipProvider membershipProvider) : base(timeNow, platformTimeZone, timeZoneNameConverter, lifeRetrievalService, validFrom, triggers, membershipProvider) { }

        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // The membership start date is mapped into the current local year with
            // ClosestDateInYear.
            Date annualDay = membership.StartedOn.ClosestDateInYear(DateNow(dog).Year);
            // A result needs three things. Today must be on or after this year's anniversary, and
            // the current year must be later than the start year, so joining earns nothing in the
            // joining year itself. The anniversary must also be no earlier than the start date.
            // Any other case yields an empty sequence.
            return Task.FromResult(DateNow(dog) >= annualDay && DateNow(dog).Year > membership.StartedOn.Year && annualDay >= StartDate(dog, membership) ? CreateCompleteResult(annualDay, dog).ToSingleItemEnumerable() : Enumerable.Empty<PointResult>());
        }
    }
}
