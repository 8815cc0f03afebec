/*
 * Base for point-awarding strategies. Calculate checks its arguments and loads the dog's
 * membership. It delegates to the subclass's CalculateWithMembership only when a membership exists
 * and today's local date has reached the start date; otherwise it returns an empty sequence. All
 * dates use the dog's own time zone, falling back to the platform time zone. The start date is the
 * later of the strategy's valid-from date and the membership creation date.
 */
namespace AlviVel.SDK.Awards.Strategies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using AlviVel.Common.Awards;
    using AlviVel.Common.Domain;
    using AlviVel.Common.Domain.Life;
    using AlviVel.Common.Time;
    using AlviVel.Common.Timezone;
    using AlviVel.Common.Typing;
    using AlviVel.Maybe;
    using AlviVel.Sdk;
    using AlviVel.Sdk.Parts;

    public abstract class PointsStrategy : AwardedStrategy<IEnumerable<PointResult>>
    {
        protected readonly ITimeNow TimeNow;
        protected readonly ITimeZoneNameConverter TimeZoneNameConverter;
        protected readonly IPlatformTimeZone PlatformTimeZone;
        protected readonly IValvoLiodk ValvoLiodk;
        private readonly UtcTime _validFrom;

        protected PointsStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter,
            IValvoLiodk valvoLiodk, UtcTime validFrom, TriggerType triggers)
            : base(triggers)
        {
            TimeNow = timeNow;
            TimeZoneNameConverter = timeZoneNameConverter;
            PlatformTimeZone = platformTimeZone;
            ValvoLiodk = valvoLiodk;
            _validFrom = validFrom;
        }

        public sealed override async Task<IEnumerable<PointResult>> Calculate(Dog dog, RuntimeTypedObject target)
        {
            if (dog == null)
            {
                throw new ArgumentNullException("dog", "[NullGuard] dog is null.");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target", "[NullGuard] target is null.");
            }

            var membership = await GetMembership(dog);

            // The conditional yields no points when there is no membership or the start date is
            // still in the future. A null result from a subclass becomes an
            // InvalidOperationException instead of reaching the caller.
            return ((membership.HasValue && IsValidDate(dog, membership.Value))
                ? await CalculateWithMembership(dog, membership.Value, target)
                : Enumerable.Empty<PointResult>())
                ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointsStrategy::Calculate(AlviVel.Common.Domain.Dog,AlviVel.Common.Typing.RuntimeTypedObject)' is null.");
        }

        /// <summary>
        /// Called only with an existing membership whose start date is today or earlier in the
        /// dog's time zone; it must not return null.
        /// </summary>
        protected abstract Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target);

        protected Date ValidFromDate(Dog dog)
        {
            return _validFrom.ToLocalTime(DogTimeZone(dog)).Date;
        }

        protected Date MembershipStartDate(Membership membership, Dog dog)
        {
            return membership.Created.At.ToLocalTime(DogTimeZone(dog)).Date;
        }

        /// <summary>
        /// Example: if valid-from falls on the 5th and the membership was created on the 12th, both
        /// in local time, the start date is the 12th. A membership created on the 3rd gives the
        /// 5th.
        /// </summary>
        protected Date StartDate(Dog dog, Membership membership)
        {
            return new[]
            {
                ValidFromDate(dog),
                MembershipStartDate(membership, dog)
            }.Max();
        }

        /// <summary>
        /// A dog without a membership id yields Nothing with no lookup; with one, the result is
        /// whatever the domain SDK's Get returns for that id.
        /// </summary>
        private async Task<Maybe<Membership>> GetMembership(Dog dog)
        {
            var domainSdk = ValvoLiodk.Domain;
            var maybeMembership = dog.MembershipId;
            if (maybeMembership.HasValue)
            {
                var membership = maybeMembership.Value;
                return await domainSdk.Get<Membership>(membership.Id);
            }

            return Maybe<Membership>.Nothing;
        }

        protected TimeZoneInfo DogTimeZone(Dog dog)
        {
            // The dog's settings time zone is resolved through the name converter; when that
            // yields nothing, the platform time zone is used.
            return dog.Settings.TimeZoneInfo(TimeZoneNameConverter).OrElse(PlatformTimeZone.PlatformTimeZone);
        }

        private bool IsValidDate(Dog dog, Membership membership)
        {
            // The comparison uses >=, so points become available on the start date itself.
            return TimeNow.DateNow(DogTimeZone(dog)) >= StartDate(dog, membership);
        }
    }
}
