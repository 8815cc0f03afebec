/*
 * Awards a point once the dog's birthday for the current local year has arrived. The date of birth
 * is mapped into this year, and one complete result covering that calendar year is returned only
 * when every eligibility rule holds. Otherwise the result is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Sdk;
using NullGuard;

namespace AlviVel.Sdk.Awards.Strategies
{    
    public class DogBirthdayStrategy : AnnualPointStrategy
    {
        public DogBirthdayStrategy([AllowNull] ITimeNow timeNow, [AllowNull] IPlatformTimeZone platformTimeZone, [AllowNull] ITimeZoneNameConverter timeZoneNameConverter, [AllowNull] IValvoLiodk valvoLiodk, [AllowNull] UtcTime validFrom, TriggerType triggers) : base(timeNow, platformTimeZone, timeZoneNameConverter,  valvoLiodk, validFrom, triggers)
        {
            // These checks run only after the base constructor has already received the same
            // arguments.
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow), "[NullGuard] timeNow is null.");
            if (platformTimeZone == null) throw new ArgumentNullException(nameof(platformTimeZone), "[NullGuard] platformTimeZone is null.");
            if (timeZoneNameConverter == null) throw new ArgumentNullException(nameof(timeZoneNameConverter), "[NullGuard] timeZoneNameConverter is null.");
            if (valvoLiodk == null) throw new ArgumentNullException(nameof(valvoLiodk), "[NullGuard] valvoLiodk is null.");
            if (validFrom == null) throw new ArgumentNullException(nameof(validFrom), "[NullGuard] validFrom is null.");
        }

        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // ClosestDateInYear places the date of birth in the current local year, so the day
            // compared below always falls in this year.
            var birthdayMostRecent = dog.DateOfBirth.Date.ClosestDateInYear(DateNow(dog).Year);

            // All four conditions must hold: today is on or after the birthday, the current year
            // is later than the birth year, the birthday is no earlier than StartDate for this
            // membership, and the birth day is not guessed. For a dog born in year Y, nothing is
            // returned during Y. In year Y+3, the result is empty before the birthday and holds
            // one result from that day to year end.
            return Task.FromResult(DateNow(dog) >= birthdayMostRecent && DateNow(dog).Year > dog.DateOfBirth.Date.Year && birthdayMostRecent >= StartDate(dog, membership) && !dog.DateOfBirth.IsDayGuessed ? CreateCompleteResult(birthdayMostRecent, dog).ToSingleItemEnumerable() : Enumerable.Empty<PointResult>());
        }
    }
}
