/*
 * Assembles a SubscriptionPlanMembershipBasic from values supplied through chained setter calls.
 * Each With method stores its argument in a private field and returns the same builder instance,
 * so the calls can be made in any order and a repeated call overwrites the earlier value. Build
 * reads every field at the moment it is called and copies it into a new object through an object
 * initializer. Nothing is validated, so null strings and empty Guids pass straight through.
 */
namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using AlviVel.Common.Basic;
    using AlviVel.Common.Time;
    using AlviVel.Common.Evolution;
    using Domain = AlviVel.Common.Domain;

    using System;

    public class SubscriptionPlanMembershipBasicBuilder
        : IBuilder<SubscriptionPlanMembershipBasic>
    {
        /// <summary>
        /// Fields without an explicit initializer start at their type's default, like the ones
        /// marked default: null for the strings, Guid.Empty for the Guids and the default value of
        /// Date for the expiration date. Build therefore works even when a setter is skipped.
        /// </summary>
        private string _orderReference;
        private Guid _platformTypeId;
        private string _transactionId;
        private Guid _subscriptionPlanId;
        private Guid _subscriptionPlanStateId;
        private Date _expirationDate;
        private Guid _dogId;
        private Guid _benefactorId;
        private string _benefactorEmail;
        /// <summary>
        /// The referral code type is reached through the Domain alias declared above, so it needs
        /// no further using directive for the Life namespace.
        /// </summary>
        private Domain.Life.ReferralCode _referralCode = default;
        private Guid _id = default;
        private Interfaces.Timestamp.ITraceableTimestamp _created = default;
        private Interfaces.Timestamp.ITraceableTimestamp _modified = default;

        /// <summary>
        /// Returning this rather than a copy means every chained call changes one shared builder,
        /// so two chains started from the same instance affect each other.
        /// </summary>
        public SubscriptionPlanMembershipBasicBuilder WithOrderReference(string orderReference)
        {
            _orderReference = orderReference;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithPlatformTypeId(Guid platformTypeId)
        {
            _platformTypeId = platformTypeId;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithTransactionId(string transactionId)
        {
            _transactionId = transactionId;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithSubscriptionPlanId(Guid subscriptionPlanId)
        {
            _subscriptionPlanId = subscriptionPlanId;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithSubscriptionPlanStateId(Guid subscriptionPlanStateId)
        {
            _subscriptionPlanStateId = subscriptionPlanStateId;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithExpirationDate(Date expirationDate)
        {
            _expirationDate = expirationDate;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithDogId(Guid dogId)
        {
            _dogId = dogId;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithBenefactorId(Guid benefactorId)
        {
            _benefactorId = benefactorId;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithBenefactorEmail(string benefactorEmail)
        {
            _benefactorEmail = benefactorEmail;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithReferralCode(Domain.Life.ReferralCode referralCode)
        {
            _referralCode = referralCode;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithCreated(Interfaces.Timestamp.ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public SubscriptionPlanMembershipBasicBuilder WithModified(Interfaces.Timestamp.ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        /// <summary>
        /// Each call produces a separate object, so one builder can be reused. For example, set the
        /// shared fields once, call Build, change only the Id with WithId and call Build again. The
        /// first result keeps its original Id, because its property was assigned when it was built.
        /// </summary>
        public SubscriptionPlanMembershipBasic Build()
        {
            return new SubscriptionPlanMembershipBasic
            {
                OrderReference = _orderReference,
                PlatformTypeId = _platformTypeId,
                TransactionId = _transactionId,
                SubscriptionPlanId = _subscriptionPlanId,
                SubscriptionPlanStateId = _subscriptionPlanStateId,
                ExpirationDate = _expirationDate,
                DogId = _dogId,
                BenefactorId = _benefactorId,
                BenefactorEmail = _benefactorEmail,
                ReferralCode = _referralCode,
                Id = _id,
                Created = _created,
                Modified = _modified
            };
        }
    }
}
