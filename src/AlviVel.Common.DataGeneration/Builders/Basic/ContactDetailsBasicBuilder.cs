/*
 * Produces a ContactDetailsBasic whose email is a plain Email while the mobile number and address
 * are wrapped in Maybe. Each With method stores its argument and returns the builder for chaining,
 * and Build copies every stored field into a new object.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = ContactDetailsBasic;
    using Address = AlviVel.Common.Domain.Address;
    
	public class ContactDetailsBasicBuilder : IBuilder<BasicType>
	{
		private Email _email;
		/// <summary>
		/// Passing an empty Maybe builds contact details without a mobile number; the builder
		/// stores the wrapper as it is.
		/// </summary>
		private Maybe<PhoneNumber> _mobileNumber;
		/// <summary>
		/// Address here is the AlviVel.Common.Domain type named by the alias declared inside the
		/// namespace.
		/// </summary>
		private Maybe<Address> _address;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public ContactDetailsBasicBuilder WithEmail(Email email)
		{
			_email = email;
			return this;
		}

		public ContactDetailsBasicBuilder WithMobileNumber(Maybe<PhoneNumber> mobileNumber)
		{
			_mobileNumber = mobileNumber;
			return this;
		}

		public ContactDetailsBasicBuilder WithAddress(Maybe<Address> address)
		{
			_address = address;
			return this;
		}

		public ContactDetailsBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public ContactDetailsBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public ContactDetailsBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		public BasicType Build()
		{
			return new BasicType
			{
				Email = _email,
				MobileNumber = _mobileNumber,
				Address = _address,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
