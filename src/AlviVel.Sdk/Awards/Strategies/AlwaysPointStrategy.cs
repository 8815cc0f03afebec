/*
 * Returns one completed point result each time it is asked. The result is stamped with the current
 * UTC time and has a zero-length range from that instant to itself. The dog, membership and target
 * are not read; the base PointsStrategy takes the rest of the constructor arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.Validation;
using AlviVel.Sdk;

namespace AlviVel.SDK.Awards.Strategies
{
    public class AlwaysPointStrategy : PointsStrategy
    {
        private readonly ITimeNow _timeNow;

        public AlwaysPointStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IValvoLiodk valvoLiodk, UtcTime validFrom, TriggerType triggers) : base(timeNow, platformTimeZone, timeZoneNameConverter, valvoLiodk, validFrom, triggers)
        {
            _timeNow = Guard.AgainstNull(timeNow, nameof(timeNow));
        }

        protected override Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target)
        {
            // UtcNow is read once, so the stamp and both ends of the range share the same instant.
            var time = _timeNow.UtcNow;
            return Task.FromResult(PointResult.Complete(time, new UtcTimeRange(time, time)).ToSingleItemEnumerable());
        }
    }
}
