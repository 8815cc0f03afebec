/*
 * Links a subscription plan to a dog as a membership and decides, from the plan's state and
 * expiration date, whether the membership is active. Begin copies the plan's payer, transaction
 * id, platform, order reference, state and expiration date into a new membership and derives its
 * referral code from the payer and dog ids. State and expiration date are read-only here, so they
 * keep the values they had when the membership was made, while transaction id, order reference and
 * platform can be reassigned. StateAt and FirstPaymentDate both work on calendar dates in the
 * platform time zone.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.Extensions;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Common.Timezone;

namespace AlviVel.Common.Domain.Life
{
    [TypeQualifierAlias("SubscriptionPlanMembership")]
    public sealed class SubscriptionPlanMembership : MembershipBase
    {
        private readonly SubscriptionPlanState _subscriptionPlanState;
        private readonly Date _expirationDate;
        private string _transactionId;
        private string _orderReference;

        /// <summary>
        /// The benefactor email may be null; every other reference argument must be non-null, and
        /// created, modified and referralCode reach the base constructor before these checks run.
        /// </summary>
        public SubscriptionPlanMembership(Guid id, [NotNull] Interfaces.Timestamp.ITraceableTimestamp created, [NotNull] Interfaces.Timestamp.ITraceableTimestamp modified, Guid dogId, Guid subscriptionPlanId, Guid benefactorId, [CanBeNull] string benefactorEmail, [NotNull] string transactionId, Guid platformTypeId, [NotNull] string orderReference, [NotNull] ReferralCode referralCode, [NotNull] SubscriptionPlanState subscriptionPlanState, [NotNull] Date expirationDate) : base(id, dogId, benefactorId, benefactorEmail, referralCode, created, modified)
        {
            if (created == null)
            {
                throw new ArgumentNullException(nameof(created));
            }

            if (modified == null)
            {
                throw new ArgumentNullException(nameof(modified));
            }

            if (transactionId == null)
            {
                throw new ArgumentNullException(nameof(transactionId));
            }
            if (orderReference == null)
            {
                throw new ArgumentNullException(nameof(orderReference));
            }

            if (referralCode == null)
            {
                throw new ArgumentNullException(nameof(referralCode));
            }

            if (subscriptionPlanState == null)
            {
                throw new ArgumentNullException(nameof(subscriptionPlanState));
            }

            if (expirationDate == null)
            {
                throw new ArgumentNullException(nameof(expirationDate));
            }

            _subscriptionPlanState = subscriptionPlanState;
            _expirationDate = expirationDate;
            SubscriptionPlanId = subscriptionPlanId;
            _subscriptionPlanState = subscriptionPlanState;
            _expirationDate = expirationDate;
            _orderReference = orderReference;
            _transactionId = transactionId;
            PlatformTypeId = platformTypeId;
        }

        [NotNull]
        public static SubscriptionPlanMembership Begin([NotNull] SubscriptionPlan subscriptionPlan, [NotNull] Dog dog, [NotNull] ITimeNow timeNow)
        {
            if (subscriptionPlan == null)
            {
                throw new ArgumentNullException(nameof(subscriptionPlan));
            }

            if (dog == null)
            {
                throw new ArgumentNullException(nameof(dog));
            }

            if (timeNow == null)
            {
                throw new ArgumentNullException(nameof(timeNow));
            }

            var now = new TraceableTimestamp(ApplicationComponent.Application, timeNow.UtcNow);

            // PayerIdentifier is used as the benefactor's user id, so one payer with two dogs gets
            // two different codes, and the same payer and dog always get the same code.
            var referralCode = new ReferralCode(subscriptionPlan.PayerIdentifier.ToId<User>(), dog.Id.ToId<Dog>());

            // The membership gets its own new id; the plan's id is kept as SubscriptionPlanId, and
            // no benefactor email is set.
            return new SubscriptionPlanMembership(
                Guid.NewGuid(),
                now,
                now,
                dog.Id,
                subscriptionPlan.Id,
                subscriptionPlan.PayerIdentifier,
                null,
                subscriptionPlan.TransactionId,
                subscriptionPlan.PlatformTypeId,
                subscriptionPlan.OrderReference,
                referralCode,
                subscriptionPlan.State,
                subscriptionPlan.ExpirationDate
            );
        }

        public Guid SubscriptionPlanId { get; }

        [NotNull]
        public SubscriptionPlanState SubscriptionPlanState => _subscriptionPlanState;

        [NotNull]
        public Date ExpirationDate => _expirationDate;

        public Guid PlatformTypeId { get; set; }

        [NotNull]
        public string TransactionId
        {
            get => _transactionId;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _transactionId = value;
            }
        }

        [NotNull]
        public string OrderReference
        {
            get => _orderReference;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _orderReference = value;
            }
        }

        [NotNull]
        public override MembershipState StateAt([NotNull]UtcTime time)
        {
            if (time == null)
            {
                throw new ArgumentNullException(nameof(time));
            }

            // Looks up the platform time zone by its id, which throws if the system has no zone
            // with that id, so the check compares the local calendar date rather than the UTC one.
            var systemTimeZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneRepository.PlatformGmt.Value);
            var currentTime = time.ToLocalTime(systemTimeZone).Date;
            // Because && binds tighter than ||, Expired disables the membership at any time, while
            // OnHold disables it only from the day after ExpirationDate; on the expiration date
            // itself it is still Active.
            if (SubscriptionPlanState.Equals(SubscriptionPlanState.Expired) ||
                SubscriptionPlanState.Equals(SubscriptionPlanState.OnHold) && currentTime > ExpirationDate)
            {
                return MembershipState.Disabled;
            }

            // Every other state, Active included, counts as active whatever the expiration date
            // is.
            return MembershipState.Active;
        }

        [NotNull]
        public override Date FirstPaymentDate
        {
            get
            {
                // The first payment date is the creation day in the platform time zone, not the
                // UTC day, so a creation near midnight can fall on the neighbouring date.
                var platformTimeZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneRepository.PlatformGmt.Value);
                return Created.At.ToLocalTime(platformTimeZone).Date;
            }
        }
    }
}
