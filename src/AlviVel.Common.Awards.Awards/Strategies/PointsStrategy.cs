/*
 * Base for strategies that return zero or more point results. The sealed Calculate first looks up
 * the dog's membership. It returns nothing when the lookup fails, when the dog has no membership,
 * or when today's local date is before the start date. Only then does it hand the membership to
 * the subclass. The start date is the later of the strategy's valid-from local date and the
 * membership start, and subclasses use it to filter what they award.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public abstract class PointsStrategy : AwardedStrategy<IEnumerable<PointResult>>
    {
        protected readonly ITimeNow TimeNow;
        protected readonly ITimeZoneNameConverter TimeZoneNameConverter;
        protected readonly IAlviVelLifeRetrievalService _lifeRetrievalService;
        protected readonly IPlatformTimeZone PlatformTimeZone;
        protected readonly IMembershipProvider _membershipProvider;
        private readonly UtcTime _validFrom;

        /// <summary>
        /// Subclasses implement this; it is called only once a membership exists and today is on or
        /// after the start date.
        /// </summary>
        protected abstract Task<IEnumerable<PointResult>> CalculateWithMembership(Dog dog, Membership membership, RuntimeTypedObject target);

        protected PointsStrategy(ITimeNow timeNow, IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, IAlviVelLifeRetrievalService lifeRetrievalService, UtcTime validFrom, TriggerType triggers, IMembershipProvider membershipProvider) : base(triggers)
        {
            TimeNow = timeNow;
            TimeZoneNameConverter = timeZoneNameConverter;
            _lifeRetrievalService = lifeRetrievalService;
            PlatformTimeZone = platformTimeZone;
            _validFrom = validFrom;
            _membershipProvider = membershipProvider;
        }

        /// <summary>
        /// Sealing Calculate ensures the membership gate runs before every subclass calculation.
        /// The conditions short-circuit, so Data is read only when the lookup succeeded.
        /// </summary>
        public sealed override async Task<IEnumerable<PointResult>> Calculate(Dog dog, RuntimeTypedObject target)
        {
            Result<Maybe<Membership>> result  = await _membershipProvider.GetMembership(new Id<Dog>(dog.Id));
            if (result.Failed || result.Data.Value.HasValue == false || !IsValidDate(dog, result.Data.Value.Value))
                return Enumerable.Empty<PointResult>();
            return await CalculateWithMembership(dog, result.Data.Value.Value, target);
        }

        /// <summary>
        /// For example, if validFrom is in March of a year and the membership started the previous
        /// year, the March date wins. If the membership started later than validFrom, the
        /// membership date wins.
        /// </summary>
        protected Date StartDate(Dog dog, Membership membership)
        {
            Date validFromDate = _validFrom.ToLocalTime(DogTimeZone(dog)).Date;
            Date startedOn = membership.StartedOn;
            return new Date[2]
            {
                validFromDate,
                startedOn
            }.Max();
        }

        /// <summary>
        /// The dog's configured zone is used, or the platform zone when it cannot be resolved.
        /// </summary>
        protected System.TimeZoneInfo DogTimeZone(Dog dog)
        {
            return dog.Settings.TimeZoneInfo(TimeZoneNameConverter).OrElse(PlatformTimeZone.PlatformTimeZone);
        }

        /// <summary>
        /// This is inclusive, so the start date itself already counts as valid.
        /// </summary>
        private bool IsValidDate(Dog dog, Membership membership)
        {
            return TimeNow.DateNow(DogTimeZone(dog)) >= StartDate(dog, membership);
        }
    }
}
