/*
 * Builds a WebMembership fluently: each With method stores one value and returns this for
 * chaining, and Build passes the ten stored values to the WebMembership constructor. The builder
 * performs no validation, and fields left unset keep their C# defaults, such as Guid.Empty for the
 * ids and null for the strings.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain.Life
{
    public class WebMembershipBuilder : IBuilder<WebMembership>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private Guid _dogId;
        private Guid _benefactorId;
        /// <summary>
        /// The e-mail is a plain string, so null or empty values are passed through as given.
        /// </summary>
        private string _benefactorEmail;
        private ShopTransaction _transaction;
        private ReferralCode _referralCode;
        /// <summary>
        /// The mode is held in a WrappedEnum rather than as a bare MembershipDisabledMode, so
        /// callers must wrap the enum value before passing it.
        /// </summary>
        private WrappedEnum<MembershipDisabledMode> _disabledMode;
        /// <summary>
        /// The next payment date is optional; pass an empty Maybe when there is none rather than
        /// rely on the field's default.
        /// </summary>
        private Maybe<Date> _nextPaymentDue;

        public WebMembershipBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public WebMembershipBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public WebMembershipBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public WebMembershipBuilder WithDogId(Guid dogId)
        {
            _dogId = dogId;
            return this;
        }

        public WebMembershipBuilder WithBenefactorId(Guid benefactorId)
        {
            _benefactorId = benefactorId;
            return this;
        }

        public WebMembershipBuilder WithBenefactorEmail(string benefactorEmail)
        {
            _benefactorEmail = benefactorEmail;
            return this;
        }

        public WebMembershipBuilder WithTransaction(ShopTransaction transaction)
        {
            _transaction = transaction;
            return this;
        }

        public WebMembershipBuilder WithReferralCode(ReferralCode referralCode)
        {
            _referralCode = referralCode;
            return this;
        }

        public WebMembershipBuilder WithDisabledMode(WrappedEnum<MembershipDisabledMode> disabledMode)
        {
            _disabledMode = disabledMode;
            return this;
        }

        public WebMembershipBuilder WithNextPaymentDue(Maybe<Date> nextPaymentDue)
        {
            _nextPaymentDue = nextPaymentDue;
            return this;
        }

        /// <summary>
        /// Each call creates a new WebMembership, and the timestamps come right after the id, as in
        /// SubscriptionPlanMembershipBuilder.
        /// </summary>
        public WebMembership Build()
            => new WebMembership(_id, _created, _modified, _dogId, _benefactorId, _benefactorEmail, _transaction,
                _referralCode, _disabledMode, _nextPaymentDue);
    }
}
