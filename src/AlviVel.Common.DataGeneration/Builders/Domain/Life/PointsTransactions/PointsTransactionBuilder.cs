/*
 * Collects the eight constructor arguments of a PointsTransaction through chainable setters and
 * passes them by name in Build. PointsTransactionFactory.CreateBuilder presets the amount, tariff,
 * line item, range, reason and transaction time, but not the membership id or the total flag. A
 * builder from there yields Guid.Empty and false for those two unless WithMembershipId and
 * WithIncludedInTotal are called.
 */
using System;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Evolution;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Builders.Domain.Life.PointsTransactions
{
	public class PointsTransactionBuilder : IBuilder<PointsTransaction>
	{
		private Guid _membershipId;
		/// <summary>
		/// Stored as given with no sign or range check here, so negative amounts pass straight to
		/// the constructor.
		/// </summary>
		private int _amount;
		private UtcTimeRange _range;
		private Guid _tariffId;
		private LineItem _lineItem;
		private bool _includedInTotal;
		/// <summary>
		/// A Maybe wrapper, so absence is expressed with Nothing rather than null, and the factory
		/// defaults use Nothing.
		/// </summary>
		private Maybe<NonEmptyString> _reason;
		private UtcTime _transactionTime;

		public PointsTransactionBuilder WithMembershipId(Guid membershipId)
		{
			_membershipId = membershipId;
			return this;
		}

		public PointsTransactionBuilder WithAmount(int amount)
		{
			_amount = amount;
			return this;
		}

		public PointsTransactionBuilder WithRange(UtcTimeRange range)
		{
			_range = range;
			return this;
		}

		public PointsTransactionBuilder WithTariffId(Guid tariffId)
		{
			_tariffId = tariffId;
			return this;
		}

		public PointsTransactionBuilder WithLineItem(LineItem lineItem)
		{
			_lineItem = lineItem;
			return this;
		}

		public PointsTransactionBuilder WithIncludedInTotal(bool includedInTotal)
		{
			_includedInTotal = includedInTotal;
			return this;
		}

		public PointsTransactionBuilder WithReason(Maybe<NonEmptyString> reason)
		{
			_reason = reason;
			return this;
		}

		public PointsTransactionBuilder WithTransactionTime(UtcTime transactionTime)
		{
			_transactionTime = transactionTime;
			return this;
		}

		public PointsTransaction Build()
			=> new PointsTransaction(
				membershipId: _membershipId,
				amount: _amount,
				range: _range,
				tariffId: _tariffId,
				lineItem: _lineItem,
				includedInTotal: _includedInTotal,
				reason: _reason,
				transactionTime: _transactionTime);
	}
}
