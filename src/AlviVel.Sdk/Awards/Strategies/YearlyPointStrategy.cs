/*
 * Grants a completed point on every call, covering a span of whole years that starts today in the
 * dog's time zone. The result depends only on that zone, the current local date and the configured
 * year count. Membership and target do not affect it, so repeated calls for one dog on the same
 * local day give the same range.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Sdk;
using AlviVel.SDK.Awards.Strategies;
using System;
using NullGuard;

namespace AlviVel.Sdk.Awards.Strategies
{    
    public class YearlyPointStrategy : PointsStrategy
    {
        /// <summary>
        /// Number of years added to today to find where the awarded range ends.
        /// </summary>
        private readonly int _yearsToAdd;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeNow _timeNow;


        public YearlyPointStrategy([AllowNull] ITimeNow timeNow, [AllowNull] IPlatformTimeZone platformTimeZone,[AllowNull]  ITimeZoneNameConverter timeZoneNameConverter, [AllowNull] IValvoLiodk valvoLiodk, [AllowNull] UtcTime validFrom,  TriggerType triggers, int yearsToAdd) : base(timeNow, platformTimeZone, timeZoneNameConverter,  valvoLiodk, validFrom, triggers)
        {
            // The base constructor has already received these arguments before these checks run.
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow), "[NullGuard] timeNow is null.");
            if (platformTimeZone == null) throw new ArgumentNullException(nameof(platformTimeZone), "[NullGuard] platformTimeZone is null.");
            if (timeZoneNameConverter == null) throw new ArgumentNullException(nameof(timeZoneNameConverter), "[NullGuard] timeZoneNameConverter is null.");
            if (valvoLiodk == null) throw new ArgumentNullException(nameof(valvoLiodk), "[NullGuard] valvoLiodk is null.");
            if (validFrom == null) throw new ArgumentNullException(nameof(validFrom), "[NullGuard] validFrom is null.");

            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
            _yearsToAdd = yearsToAdd;
            _timeNow = timeNow;
        }
        
        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // The zone and today's date are each read once, so the stamp and both range ends come
            // from the same local day.
            var timezone = DogTimeZone(dog);
            var dateNow = _timeNow.DateNow(timezone);

            // With yearsToAdd 1 and a local date D, the result is stamped at local midnight of D
            // and covers D to the same calendar day one year later. With 0, both ends are the same
            // instant, and a negative count puts the end before the start.
            return Task.FromResult(PointResult.Complete(
                    dateNow.UtcTimeStartOfDay(timezone),
                    new UtcTimeRange(
                        dateNow.UtcTimeStartOfDay(timezone),
                        dateNow.AddYears(_yearsToAdd).UtcTimeStartOfDay(timezone)
                )).ToSingleItemEnumerable()
            );
        }
    }
}
