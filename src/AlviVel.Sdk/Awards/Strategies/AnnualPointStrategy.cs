/*
 * Base for point strategies tied to one day a year, which works out every date in the dog's own
 * time zone. Subclasses call DateNow to get today's local date and CreateCompleteResult to build a
 * completed award for a chosen day. Both go through DogTimeZone, so "today" and the year
 * boundaries always come from the same zone.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using NullGuard;
using AlviVel.Maybe;
using AlviVel.SDK.Awards.Strategies;

namespace AlviVel.Sdk.Awards.Strategies
{
    public abstract class AnnualPointStrategy : PointsStrategy
    {
        protected readonly ITimeNow _timeNow;
        protected readonly ITimeZoneNameConverter _timeZoneNameConverter;
        protected readonly IPlatformTimeZone _platformTimeZone;

        protected AnnualPointStrategy([AllowNull] ITimeNow timeNow, [AllowNull] IPlatformTimeZone platformTimeZone, [AllowNull] ITimeZoneNameConverter timeZoneNameConverter, [AllowNull] IValvoLiodk valvoLiodk, [AllowNull] UtcTime validFrom, TriggerType triggers) : base(timeNow, platformTimeZone, timeZoneNameConverter,  valvoLiodk, validFrom, triggers)
        {
            _timeNow = timeNow;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
        }

        protected Date DateNow(Dog dog)
        {            
            return _timeNow.DateNow(DogTimeZone(dog));
        }

        /// <summary>
        /// The result is stamped at local midnight of annualDay and spans that calendar year. For a
        /// day in year Y, the range runs from local midnight at the start of Y to local midnight at
        /// the start of Y+1.
        /// </summary>
        protected PointResult CreateCompleteResult(Date annualDay, Dog dog)
        {
            return PointResult.Complete(
                annualDay.UtcTimeStartOfDay(DogTimeZone(dog)),
                new UtcTimeRange(annualDay.StartOfYear().UtcTimeStartOfDay(DogTimeZone(dog)), annualDay.StartOfYear().AddYears(1).UtcTimeStartOfDay(DogTimeZone(dog)))
            );
        }

        /// <summary>
        /// Uses the zone from the dog's settings when the name converter can resolve it, and
        /// otherwise falls back to the platform zone.
        /// </summary>
        private TimeZoneInfo DogTimeZone(Dog dog)
        {
            return dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
        }
    }
}
