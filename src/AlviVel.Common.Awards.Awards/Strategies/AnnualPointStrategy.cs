/*
 * Base for points awarded once per year on an annual day. It gives subclasses the dog's local
 * "today" and a complete result that is valid for the whole local calendar year containing the
 * annual day. The time zone falls back to the platform zone when the dog has none.
 */
using System;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Domain;
using AlviVel.Common.Life;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public abstract class AnnualPointStrategy : PointsStrategy
    {
        protected readonly ITimeNow _timeNow;
        protected readonly ITimeZoneNameConverter _timeZoneNameConverter;
        protected readonly IPlatformTimeZone _platformTimeZone;

        protected AnnualPointStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, UtcTime validFrom, TriggerType triggers, IMembershipProvider membershipProvider) : base(timeNow, platformTimeZone, timeZoneNameConverter, lifeRetrievalService, validFrom, triggers, membershipProvider)
        {
            _timeNow = timeNow;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
        }

        /// <summary>
        /// Today's date in the dog's zone; subclasses compare annual days against it.
        /// </summary>
        protected Date DateNow(Dog dog)
        {
            return _timeNow.DateNow(DogTimeZone(dog));
        }

        /// <summary>
        /// The event time is the local start of the annual day. The valid range runs from local
        /// midnight on the first day of that year to local midnight on the first day of the next
        /// year. So only one result per calendar year can match a given range.
        /// </summary>
        protected PointResult CreateCompleteResult(Date annualDay, Dog dog)
        {
            return PointResult.Complete(annualDay.UtcTimeStartOfDay(DogTimeZone(dog)), new UtcTimeRange(annualDay.StartOfYear().UtcTimeStartOfDay(DogTimeZone(dog)), annualDay.StartOfYear().AddYears(1).UtcTimeStartOfDay(DogTimeZone(dog))));
        }

        /// <summary>
        /// This duplicates the base class's time zone lookup, using the fields stored here.
        /// </summary>
        private System.TimeZoneInfo DogTimeZone(Dog dog)
        {
            return dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
        }
    }
}
