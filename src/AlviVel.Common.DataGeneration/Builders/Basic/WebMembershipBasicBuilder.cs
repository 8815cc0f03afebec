/*
 * Assembles a WebMembershipBasic from a disabled mode, a shop transaction, an optional next
 * payment date, dog and benefactor details, a referral code, an id and timestamps. Each With call
 * stores one value in a private field and returns the same builder. Build copies all ten fields
 * into a new object through an object initializer, without checking them against each other.
 */
namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using AlviVel.Common.Basic;
    using AlviVel.Common.Support;
    using AlviVel.Common.Support.Life;
    using AlviVel.Common.Domain.Life;
    using AlviVel.Common.Time;
    using AlviVel.Common.Evolution;

    using AlviVel.Maybe;

    using System;

    public class WebMembershipBasicBuilder
        : IBuilder<WebMembershipBasic>
    {
        /// <summary>
        /// The disabled mode is held in its WrappedEnum form and handed to Build unchanged, so
        /// callers wrap the MembershipDisabledMode value themselves before passing it in.
        /// </summary>
        private WrappedEnum<MembershipDisabledMode> _disabledMode;
        private ShopTransaction _transaction = default;
        /// <summary>
        /// The next payment date is a Maybe&lt;Date&gt;. Left unset, it holds the default value of
        /// that type, and Build passes on whatever Maybe was supplied without unwrapping it.
        /// </summary>
        private Maybe<Date> _nextPaymentDue = default;
        private Guid _dogId = default;
        private Guid _benefactorId = default;
        /// <summary>
        /// The email has no initializer and stays null until WithBenefactorEmail is called. The
        /// benefactor id beside it defaults to Guid.Empty, and the two are never checked against
        /// each other.
        /// </summary>
        private string _benefactorEmail;
        private ReferralCode _referralCode = default;
        private Guid _id = default;
        private Interfaces.Timestamp.ITraceableTimestamp _created = default;
        private Interfaces.Timestamp.ITraceableTimestamp _modified = default;

        public WebMembershipBasicBuilder WithDisabledMode(WrappedEnum<MembershipDisabledMode> disabledMode)
        {
            _disabledMode = disabledMode;
            return this;
        }

        public WebMembershipBasicBuilder WithTransaction(ShopTransaction transaction)
        {
            _transaction = transaction;
            return this;
        }

        public WebMembershipBasicBuilder WithNextPaymentDue(Maybe<Date> nextPaymentDue)
        {
            _nextPaymentDue = nextPaymentDue;
            return this;
        }

        public WebMembershipBasicBuilder WithDogId(Guid dogId)
        {
            _dogId = dogId;
            return this;
        }

        public WebMembershipBasicBuilder WithBenefactorId(Guid benefactorId)
        {
            _benefactorId = benefactorId;
            return this;
        }

        public WebMembershipBasicBuilder WithBenefactorEmail(string benefactorEmail)
        {
            _benefactorEmail = benefactorEmail;
            return this;
        }

        public WebMembershipBasicBuilder WithReferralCode(ReferralCode referralCode)
        {
            _referralCode = referralCode;
            return this;
        }

        public WebMembershipBasicBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public WebMembershipBasicBuilder WithCreated(Interfaces.Timestamp.ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public WebMembershipBasicBuilder WithModified(Interfaces.Timestamp.ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public WebMembershipBasic Build()
        {
            return new WebMembershipBasic
            {
                DisabledMode = _disabledMode,
                Transaction = _transaction,
                NextPaymentDue = _nextPaymentDue,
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
