/*
 * Builds an InsuranceMembershipBasic, which holds the same dog, benefactor, referral code, id and
 * timestamp fields as the record built by BaseMembershipBasicBuilder, plus an insurance policy id.
 * Each With method stores one value and returns the builder for chaining, and Build copies all
 * eight fields into a new object. The two builders are separate classes, so a setter added to one
 * is not added to the other.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = InsuranceMembershipBasic;
    
	public class InsuranceMembershipBasicBuilder : IBuilder<BasicType>
	{
		/// <summary>
		/// A Guid link to the policy; like the dog and benefactor ids, it is not checked against
		/// any record here.
		/// </summary>
		private Guid _insurancePolicyId;
		private Guid _dogId;
		private Guid _benefactorId;
		private string _benefactorEmail;
		private ReferralCode _referralCode;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public InsuranceMembershipBasicBuilder WithInsurancePolicyId(Guid insurancePolicyId)
		{
			_insurancePolicyId = insurancePolicyId;
			return this;
		}

		public InsuranceMembershipBasicBuilder WithDogId(Guid dogId)
		{
			_dogId = dogId;
			return this;
		}

		public InsuranceMembershipBasicBuilder WithBenefactorId(Guid benefactorId)
		{
			_benefactorId = benefactorId;
			return this;
		}

		public InsuranceMembershipBasicBuilder WithBenefactorEmail(string benefactorEmail)
		{
			_benefactorEmail = benefactorEmail;
			return this;
		}

		public InsuranceMembershipBasicBuilder WithReferralCode(ReferralCode referralCode)
		{
			_referralCode = referralCode;
			return this;
		}

		public InsuranceMembershipBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public InsuranceMembershipBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public InsuranceMembershipBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		public BasicType Build()
		{
			return new BasicType
			{
				InsurancePolicyId = _insurancePolicyId,
				DogId = _dogId,
				BenefactorId = _benefactorId,
				BenefactorEmail = _benefactorEmail,
				ReferralCode = _referralCode,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
