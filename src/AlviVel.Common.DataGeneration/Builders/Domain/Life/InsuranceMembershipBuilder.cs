/*
 * Builds an InsuranceMembership fluently: each With method stores one value and returns this, and
 * Build passes the eight stored values to the InsuranceMembership constructor without checking
 * them.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain.Life
{
    public class InsuranceMembershipBuilder : IBuilder<InsuranceMembership>
    {
        private Guid _id;
        /// <summary>
        /// _dogId and _benefactorId are raw Guids that the builder does not link to any Dog or
        /// user, so a test must supply ids that match the records it means; unset ones stay
        /// Guid.Empty.
        /// </summary>
        private Guid _dogId;
        private Guid _benefactorId;
        /// <summary>
        /// The e-mail is a plain string, so a null or empty value passes through the builder
        /// unchanged.
        /// </summary>
        private string _benefactorEmail;
        private ReferralCode _referralCode;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private Guid _insurancePolicyId;

        public InsuranceMembershipBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public InsuranceMembershipBuilder WithDogId(Guid dogId)
        {
            _dogId = dogId;
            return this;
        }

        public InsuranceMembershipBuilder WithBenefactorId(Guid benefactorId)
        {
            _benefactorId = benefactorId;
            return this;
        }

        public InsuranceMembershipBuilder WithBenefactorEmail(string benefactorEmail)
        {
            _benefactorEmail = benefactorEmail;
            return this;
        }

        public InsuranceMembershipBuilder WithReferralCode(ReferralCode referralCode)
        {
            _referralCode = referralCode;
            return this;
        }

        public InsuranceMembershipBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public InsuranceMembershipBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public InsuranceMembershipBuilder WithInsurancePolicyId(Guid insurancePolicyId)
        {
            _insurancePolicyId = insurancePolicyId;
            return this;
        }

        /// <summary>
        /// The constructor order differs from most builders here: the ids, e-mail and referral code
        /// come before the timestamps, and the policy id comes last. Four of the eight arguments
        /// are Guids, so a misplaced one still compiles.
        /// </summary>
        public InsuranceMembership Build()
            => new InsuranceMembership(_id, _dogId, _benefactorId, _benefactorEmail, _referralCode, _created, _modified,
                _insurancePolicyId);
    }
}
