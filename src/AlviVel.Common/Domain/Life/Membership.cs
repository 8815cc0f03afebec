/*
 * Ties a dog and a benefactor user to a shop transaction, a referral code, a disabled mode and an
 * optional next payment date. Begin creates a new membership, and StateAt works out Disabled,
 * Probationary or Active for a given moment from the disabled mode, the transaction's completion
 * date and the next payment date. Fields are readonly, so CancelAt and UpdateNextPaymentDate do
 * not change the instance; they return Update values built by a TrackingUpdater from a property
 * selector. The nested Builder copies an instance, changes fields and rebuilds it through the same
 * guarded constructor.
 */
using System;
using AlviVel.Maybe;
using AlviVel.Common.UpdateTracking;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Evolution;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Guards;
using AlviVel.Common.Extensions;
using AlviVel.Common.Timestamp;
using AlviVel.Common.Shared;

namespace AlviVel.Common.Domain.Life
{
    [GenerateEvolutionBoilerplate]
    [TypeQualifierAlias("Membership")]
    public class Membership : DomainObject, IEvolvable<Membership>
    {
        /// <summary>
        /// A payment is overdue only once the date is more than this many days past NextPaymentDue.
        /// </summary>
        private const int DaysOfGraceOnPayment = 2;
        /// <summary>
        /// A membership stays Probationary until the date is more than this many days past the
        /// transaction's CompletedOn.
        /// </summary>
        private const int DaysOfProbation = 21;

        private readonly WrappedEnum<MembershipDisabledMode> _disabledMode;
        private readonly ReferralCode _referralCode;
        private readonly Maybe<Date> _nextPaymentDue;
        private readonly ShopTransaction _transaction;

        private readonly Maybe<ITraceableTimestamp> _evolved = Maybe<ITraceableTimestamp>.Nothing;

        public Membership(
            Guid id,
            ITraceableTimestamp created,
            ITraceableTimestamp modified,
            Guid dogId,
            Guid benefactorId,
            ShopTransaction transaction,
            ReferralCode referralCode,
            WrappedEnum<MembershipDisabledMode> disabledMode,
            Maybe<Date> nextPaymentDue) : base(id, created, modified)
        {
            // Only reference arguments are guarded; the Guid arguments are not checked, so
            // Guid.Empty is accepted.
            Guard.NotNull(() => created);
            Guard.NotNull(() => modified);
            Guard.NotNull(() => transaction);
            Guard.NotNull(() => referralCode);
            Guard.NotNull(() => disabledMode);
            Guard.NotNull(() => nextPaymentDue);

            DogId = dogId;
            BenefactorId = benefactorId;
            _transaction = transaction;
            _referralCode = referralCode;
            _disabledMode = disabledMode;
            _nextPaymentDue = nextPaymentDue;
        }

        public static Membership Begin(User benefactor, Dog member, ShopTransaction transaction, Maybe<Date> nextPaymentDue,
            ITimeNow timeNow)
        {
            Guard.NotNull(() => benefactor);
            Guard.NotNull(() => member);
            Guard.NotNull(() => transaction);
            Guard.NotNull(() => nextPaymentDue);
            Guard.NotNull(() => timeNow);

            // A dog that already has a membership id cannot begin a second membership.
            if (member.MembershipId.HasValue)
            {
                throw new InvalidOperationException($"Cannot begin membership for a dog '{member.Id}' that has a membership.");
            }

            // A renewable order must come with a payment date, because PaymentOverdueAt reads
            // NextPaymentDue.Value for such orders.
            if (transaction.Order.RequiresRenewal && !nextPaymentDue.HasValue)
            {
                throw new InvalidOperationException("A next payment date is required if the product requires one.");
            }

            // The same timestamp serves as both created and modified, so a new membership reports
            // equal values for the two.
            var timestamp = new TraceableTimestamp(ApplicationComponent.Service, timeNow.UtcNow);

            Guid id = Guid.NewGuid();
            var referralCode = new ReferralCode(benefactor, member);

            // A new membership always starts in Normal disabled mode, with a freshly generated id.
            return new Membership(id, timestamp, timestamp, member.Id, benefactor.Id, transaction, referralCode, MembershipDisabledMode.Normal.Wrap(), nextPaymentDue);
        }

        public WrappedEnum<MembershipDisabledMode> DisabledMode => _disabledMode.NotNull();

        public ReferralCode ReferralCode => _referralCode.NotNull();

        public Guid DogId { get; }

        public Guid BenefactorId { get; }

        public Maybe<Date> NextPaymentDue => _nextPaymentDue.NotNull();

        public ShopTransaction Transaction => _transaction.NotNull();

        public Update<Membership> CancelAt(UtcTime time, TrackingUpdater trackingUpdater)
        {
            Guard.NotNull(() => time);
            Guard.NotNull(() => trackingUpdater);

            // The cancellation kind depends on the state at the given time: Probationary gives
            // TerminatedProbation, and every other state, including Active or already Disabled,
            // gives TerminatedFull.
            MembershipDisabledMode state = StateAt(time) == MembershipState.Probationary ?
                MembershipDisabledMode.TerminatedProbation : MembershipDisabledMode.TerminatedFull;

            return trackingUpdater
                .Update(this, m => m.DisabledMode, state.Wrap()).NotNull();
        }

        public Update<Membership> UpdateNextPaymentDate(Date nextPaymentDate, TrackingUpdater trackingUpdater)
        {
            Guard.NotNull(() => nextPaymentDate);
            Guard.NotNull(() => trackingUpdater);

            // Any mode other than Normal, such as either terminated mode, refuses a new payment
            // date.
            if (!DisabledMode.Value.Equals(MembershipDisabledMode.Normal))
            {
                throw new InvalidOperationException($"Unable to accept payment on a terminated membership '{Id}'");
            }

            // Only orders that require renewal can take a payment date, which keeps NextPaymentDue
            // meaningful for PaymentOverdueAt.
            if (!Transaction.Order.RequiresRenewal)
            {
                throw new InvalidOperationException($"It is not possible to apply a renewal date to a non renewable membership '{Id}'.");
            }

            return trackingUpdater.Update(this, m => m.NextPaymentDue,
                nextPaymentDate.ToMaybe()).NotNull();
        }

        public MembershipState StateAt(UtcTime time)
        {
            Guard.NotNull(() => time);

            // The UTC time is converted to the platform zone's local calendar date, so near
            // midnight the date used can differ from the UTC date.
            var platformTimeZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneRepository.PlatformGmt.Value);
            Date date = time.ToLocalTime(platformTimeZone).Date;

            // The checks run in order: a non-Normal mode or a date before CompletedOn gives
            // Disabled, then an overdue payment gives Disabled, and otherwise the probation window
            // decides. For example, with completion on day 1, IsInProbationAt compares the date
            // against day 22: day 22 gives Probationary and day 23 gives Active.
            if (DisabledMode.Value != MembershipDisabledMode.Normal || !ActiveAt(date))
            {
                return MembershipState.Disabled;
            }
            else if (PaymentOverdueAt(date))
            {
                return MembershipState.Disabled;
            }
            else if (!IsInProbationAt(date))
            {
                return MembershipState.Probationary;
            }
            else
            {
                return MembershipState.Active;
            }
        }

        private bool PaymentOverdueAt(Date date)
        {
            if (!Transaction.Order.RequiresRenewal)
            {
                return false;
            }

            // With payment due on day 10 and 2 days of grace, days 10 to 12 are not overdue and
            // day 13 is.
            return date > NextPaymentDue.Value.AddDays(DaysOfGraceOnPayment);
        }

        private bool IsInProbationAt(Date date)
        {
            // The comparison is strict, so the day exactly 21 days after completion still returns
            // false.
            return date > Transaction.CompletedOn.AddDays(DaysOfProbation);
        }

        private bool ActiveAt(Date date)
        {
            // The comparison is inclusive, so the completion day itself already counts as active.
            return date >= Transaction.CompletedOn;
        }

        public Maybe<ITraceableTimestamp> Evolved => _evolved.NotNull();

        public IEvolutionBuilder<Membership> CreateBuilder()
        {
            return new Builder().NotNull();
        }

        /// <summary>
        /// The Builder holds the same fields as Membership, plus _evolved, in mutable form. Each
        /// With method returns the builder itself so that calls can be chained.
        /// </summary>
        public class Builder : IEvolutionBuilder<Membership>
        {
            private Guid _id;
            private ITraceableTimestamp _created;
            private ITraceableTimestamp _modified;
            private Guid _dogId;
            private Guid _benefactorId;
            private ShopTransaction _transaction;
            private ReferralCode _referralCode;
            private WrappedEnum<MembershipDisabledMode> _disabledMode;
            private Maybe<ITraceableTimestamp> _evolved;
            private Maybe<Date> _nextPaymentDue;

            public Builder WithId(Guid id)
            {
                _id = id; return this.NotNull();
            }

            public Builder WithCreated(ITraceableTimestamp created)
            {
                Guard.NotNull(() => created);

                _created = created; return this.NotNull();
            }

            public Builder WithModified(ITraceableTimestamp modified)
            {
                Guard.NotNull(() => modified);

                _modified = modified; return this.NotNull();
            }

            public Builder WithDogId(Guid dogId)
            {
                _dogId = dogId; return this.NotNull();
            }

            public Builder WithBenefactorId(Guid benefactorId)
            {
                _benefactorId = benefactorId; return this.NotNull();
            }

            public Builder WithTransaction(ShopTransaction transaction)
            {
                Guard.NotNull(() => transaction);

                _transaction = transaction; return this.NotNull();
            }

            public Builder WithReferralCode(ReferralCode referralCode)
            {
                Guard.NotNull(() => referralCode);

                _referralCode = referralCode; return this.NotNull();
            }

            public Builder WithDisabledMode(WrappedEnum<MembershipDisabledMode> disabledMode)
            {
                Guard.NotNull(() => disabledMode);

                _disabledMode = disabledMode; return this.NotNull();
            }

            public Builder WithNextPaymentDue(Maybe<Date> nextPaymentDue)
            {
                Guard.NotNull(() => nextPaymentDue);

                _nextPaymentDue = nextPaymentDue; return this.NotNull();
            }

            /// <summary>
            /// Setting the evolution timestamp also replaces _modified, so a built instance reports
            /// the evolution moment as its Modified value.
            /// </summary>
            public IEvolutionBuilder<Membership> WithEvolved(ITraceableTimestamp evolved)
            {
                Guard.NotNull(() => evolved);

                _evolved = evolved.ToMaybe();
                _modified = evolved; return this.NotNull();
            }

            public IEvolutionBuilder<Membership> Copy(Membership buildable)
            {
                Guard.NotNull(() => buildable);

                // Copy returns a new builder seeded from every property of the given membership,
                // leaving the current builder untouched.
                return new Builder
                {
                    _id = buildable.Id,
                    _created = buildable.Created,
                    _modified = buildable.Modified,
                    _dogId = buildable.DogId,
                    _benefactorId = buildable.BenefactorId,
                    _transaction = buildable.Transaction,
                    _referralCode = buildable.ReferralCode,
                    _disabledMode = buildable.DisabledMode,
                    _evolved = buildable.Evolved,
                    _nextPaymentDue = buildable.NextPaymentDue
                }.NotNull();
            }

            public Membership Build()
            {
                // Fields that were never set keep their defaults, so a builder used without Copy
                // or the With calls hands nulls to the constructor, where its Guard.NotNull checks
                // catch them.
                return new Membership(_id, _created, _modified, _dogId, _benefactorId, _transaction,
                    _referralCode, _disabledMode, _nextPaymentDue).NotNull();
            }
        }
    }

}
