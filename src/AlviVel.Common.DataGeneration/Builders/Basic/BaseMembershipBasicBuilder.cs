/*
 * Collects the fields of a BaseMembershipBasic through chained With methods and hands them over
 * unchanged in Build. The membership links a dog and a benefactor by Guid and also carries the
 * benefactor's email as a separate string. Nothing here ties the email to the benefactor id, so
 * the caller choosing the data decides whether they match.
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
    using BasicType = BaseMembershipBasic;
    
	public class BaseMembershipBasicBuilder : IBuilder<BasicType>
	{
		private Guid _dogId;
		private Guid _benefactorId;
		/// <summary>
		/// Stored as given; if it is never set, the built object receives null.
		/// </summary>
		private string _benefactorEmail;
		private ReferralCode _referralCode;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public BaseMembershipBasicBuilder WithDogId(Guid dogId)
		{
			_dogId = dogId;
			return this;
		}

		public BaseMembershipBasicBuilder WithBenefactorId(Guid benefactorId)
		{
			_benefactorId = benefactorId;
			return this;
		}

		public BaseMembershipBasicBuilder WithBenefactorEmail(string benefactorEmail)
		{
			_benefactorEmail = benefactorEmail;
			return this;
		}

		public BaseMembershipBasicBuilder WithReferralCode(ReferralCode referralCode)
		{
			_referralCode = referralCode;
			return this;
		}

		public BaseMembershipBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public BaseMembershipBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public BaseMembershipBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		/// <summary>
		/// Each call returns a new instance, and the builder keeps its fields, so later Build calls
		/// repeat the same values unless a With method changes them.
		/// </summary>
		public BasicType Build()
		{
			return new BasicType
			{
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
