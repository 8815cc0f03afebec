/*
 * Builds a SubscriptionPlanMembership fluently: each With method overwrites one field and returns
 * this, so calls chain in any order and the last value for a field wins. Build passes all thirteen
 * stored values to the constructor in one step. The builder neither validates nor relates the
 * values, so ids, state and expiration date stay exactly as the test sets them.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain.Life
{
    public class SubscriptionPlanMembershipBuilder : IBuilder<SubscriptionPlanMembership>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private Guid _dogId;
        private Guid _subscriptionPlanId;
        private Guid _benefactorId;
        private string _benefactorEmail;
        /// <summary>
        /// _benefactorEmail, _transactionId and _orderReference are plain strings with no checks in
        /// the builder; any of them left unset is passed as null.
        /// </summary>
        private string _transactionId;
        /// <summary>
        /// With this one there are five Guid fields: the id, dog, plan, benefactor and platform
        /// type ids. A Guid in the wrong constructor position compiles without error, and an unset
        /// one stays Guid.Empty.
        /// </summary>
        private Guid _platformTypeId;
        private string _orderReference;
        private ReferralCode _referralCode;
        /// <summary>
        /// The builder does not relate the plan state to the expiration date, so the test decides
        /// whether the pair makes sense.
        /// </summary>
        private SubscriptionPlanState _subscriptionPlanState;
        private Date _expirationDate;

        public SubscriptionPlanMembershipBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithDogId(Guid dogId)
        {
            _dogId = dogId;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithSubscriptionPlanId(Guid subscriptionPlanId)
        {
            _subscriptionPlanId = subscriptionPlanId;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithBenefactorId(Guid benefactorId)
        {
            _benefactorId = benefactorId;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithBenefactorEmail(string benefactorEmail)
        {
            _benefactorEmail = benefactorEmail;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithTransactionId(string transactionId)
        {
            _transactionId = transactionId;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithPlatformTypeId(Guid platformTypeId)
        {
            _platformTypeId = platformTypeId;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithOrderReference(string orderReference)
        {
            _orderReference = orderReference;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithReferralCode(ReferralCode referralCode)
        {
            _referralCode = referralCode;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithSubscriptionPlanState(SubscriptionPlanState subscriptionPlanState)
        {
            _subscriptionPlanState = subscriptionPlanState;
            return this;
        }

        public SubscriptionPlanMembershipBuilder WithExpirationDate(Date expirationDate)
        {
            _expirationDate = expirationDate;
            return this;
        }

        /// <summary>
        /// The argument order must match the constructor exactly: the timestamps come right after
        /// the id here, unlike in InsuranceMembershipBuilder. Each call builds a new object from
        /// the current fields.
        /// </summary>
        public SubscriptionPlanMembership Build()
            => new SubscriptionPlanMembership(_id, _created, _modified, _dogId, _subscriptionPlanId, _benefactorId,
                _benefactorEmail, _transactionId, _platformTypeId, _orderReference, _referralCode,
                _subscriptionPlanState, _expirationDate);
    }
}
