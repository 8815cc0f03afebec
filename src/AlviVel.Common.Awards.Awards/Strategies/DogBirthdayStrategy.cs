/*
 * Awards a yearly point on the dog's birthday, once per calendar year, within the year's valid
 * range built by the annual base class.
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
    public class DogBirthdayStrategy : AnnualPointStrategy
    {
        public DogBirthdayStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, UtcTime validFrom, TriggerType triggers, IMembershipProvider membershipProvider) : base(timeNow, platformTimeZone, timeZoneNameConverter, lifeRetrievalService, validFrom, triggers, membershipProvider) { }

        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // The birth date is mapped into the current local year with ClosestDateInYear.
            Date annualDay = dog.DateOfBirth.Date.ClosestDateInYear(DateNow(dog).Year);
            // Every condition must hold for a result. Today must be on or after this year's
            // birthday, and the current year must be later than the birth year, so no award is
            // made in the year of birth. The birthday must not fall before the start date, and the
            // day of birth must not be guessed. Otherwise the result is empty.
            return Task.FromResult(DateNow(dog) >= annualDay && DateNow(dog).Year > dog.DateOfBirth.Date.Year && annualDay >= StartDate(dog, membership) && !dog.DateOfBirth.IsDayGuessed ? CreateCompleteResult(annualDay, dog).ToSingleItemEnumerable() : Enumerable.Empty<PointResult>());
        }
    }
}
