/*
 * Awards one point each time it is calculated, stamped with the current UTC time from the injected
 * clock. The dog, membership and target passed in are not used.
 */
using System.Collections.Generic;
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
    public class AlwaysPointStrategy : PointsStrategy
    {
        /// <summary>
        /// Kept here as well as passed to the base, so CalculateWithMembership can read the clock
        /// itself.
        /// </summary>
        private readonly ITimeNow _timeNow;

        public AlwaysPointStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, UtcTime validFrom, TriggerType triggers, IMembershipProvider membershipProvider) : base(timeNow, platformTimeZone, timeZoneNameConverter, lifeRetrievalService, validFrom, triggers, membershipProvider)
        {
            _timeNow = timeNow;
        }

        /// <summary>
        /// Every call yields exactly one point. Its event time and valid range both sit at the
        /// current instant, so the range has zero length.
        /// </summary>
        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // The clock is read once, so the event time and both ends of the range share one
            // value. Two separate reads could differ.
            UtcTime utcNow = _timeNow.UtcNow;
            UtcTimeRange validRange = new UtcTimeRange(utcNow, utcNow);
            // Task.FromResult returns an already-completed task, since nothing here needs to be
            // awaited.
            return Task.FromResult(PointResult.Complete(utcNow, validRange).ToSingleItemEnumerable());
        }
    }
}
