/*
 * Builds a SubscriptionPlanBasic from twelve fields. These are a product and a state, three Guid
 * references for platform type, payment type and payer, three strings for order reference,
 * purchase token and transaction id, an expiration Date, and the id and timestamps. Each With
 * method stores one value and returns the builder, so calls chain in any order, and Build copies
 * the fields into a new object.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = SubscriptionPlanBasic;
    
	public class SubscriptionPlanBasicBuilder : IBuilder<BasicType>
	{
		private SubscriptionPlanProduct _product;
		private Guid _platformTypeId;
		private Guid _paymentTypeId;
		private Guid _payerIdentifier;
		private SubscriptionPlanState _state;
		/// <summary>
		/// The three strings are stored as given; any left unset reach the built plan as null, and
		/// empty or repeated values are not rejected.
		/// </summary>
		private string _orderReference;
		private string _purchaseToken;
		private string _transactionId;
		/// <summary>
		/// Stored independently of _state; Build does not compare the two, so any state can be
		/// paired with any expiration date.
		/// </summary>
		private Date _expirationDate;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public SubscriptionPlanBasicBuilder WithProduct(SubscriptionPlanProduct product)
		{
			_product = product;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithPlatformTypeId(Guid platformTypeId)
		{
			_platformTypeId = platformTypeId;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithPaymentTypeId(Guid paymentTypeId)
		{
			_paymentTypeId = paymentTypeId;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithPayerIdentifier(Guid payerIdentifier)
		{
			_payerIdentifier = payerIdentifier;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithState(SubscriptionPlanState state)
		{
			_state = state;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithOrderReference(string orderReference)
		{
			_orderReference = orderReference;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithPurchaseToken(string purchaseToken)
		{
			_purchaseToken = purchaseToken;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithTransactionId(string transactionId)
		{
			_transactionId = transactionId;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithExpirationDate(Date expirationDate)
		{
			_expirationDate = expirationDate;
			return this;
		}

		public SubscriptionPlanBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public SubscriptionPlanBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public SubscriptionPlanBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		/// <summary>
		/// Each call yields a new plan from the current fields, so one builder can produce several
		/// plans that differ only in what was changed between calls.
		/// </summary>
		public BasicType Build()
		{
			return new BasicType
			{
				Product = _product,
				PlatformTypeId = _platformTypeId,
				PaymentTypeId = _paymentTypeId,
				PayerIdentifier = _payerIdentifier,
				State = _state,
				OrderReference = _orderReference,
				PurchaseToken = _purchaseToken,
				TransactionId = _transactionId,
				ExpirationDate = _expirationDate,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
