/*
 * Produces PointsTransaction fixtures either directly with fixed amounts or through a preset
 * builder. Every fixture uses TariffLineItemFactory.RandomId as its line item, a new tariff id per
 * call and a transaction time one hour before the call.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain.Life.PointsTransactions;
using AlviVel.Common.DataGeneration.Factories.Life;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
	public static class PointsTransactionFactory
	{
		public static PointsTransaction OneHundredPoints(Guid membershipId) => Create(membershipId, 100, Maybe<NonEmptyString>.Nothing);

		public static PointsTransaction WithReason(Guid membershipId, NonEmptyString reason) => Create(membershipId, 100, reason.ToMaybe());

		public static PointsTransaction TwoHundredPoints(Guid membershipId) => Create(membershipId, 200, Maybe<NonEmptyString>.Nothing);

		/// <summary>
		/// Shared by the three fixed-amount methods. The range runs from one second before to one
		/// second after the call, and the transaction counts toward the total.
		/// </summary>
		private static PointsTransaction Create(
			Guid membershipId,
			int points,
			Maybe<NonEmptyString> reason)
			=> new PointsTransaction(
				membershipId: membershipId,
				amount: points,
				range: new UtcTimeRange(UtcTimeFactory.OneSecondAgo, UtcTimeFactory.OneSecondFromNow),
				tariffId: System.Guid.NewGuid(),
				lineItem: TariffLineItemFactory.RandomId,
				includedInTotal: true,
				reason: reason,
				transactionTime: UtcTimeFactory.AnHourAgo);


		public static PointsTransaction PointsTransactionWithTimeRange(
			UtcTimeRange utcTimeRange)
			=> CreateBuilder()
				.WithRange(utcTimeRange)
				.WithTransactionTime(UtcTimeFactory.AnHourAgo)
				.Build();

		/// <summary>
		/// The range runs from PlatformNow to seven days later. The membership id and
		/// included-in-total flag are not preset, so they come out as Guid.Empty and false unless
		/// set.
		/// </summary>
		public static PointsTransactionBuilder CreateBuilder()
		{
			var defaultLineItem = TariffLineItemFactory.RandomId;
			var utcTimeRange = new UtcTimeRange(UtcTimeFactory.PlatformNow, UtcTimeFactory.PlatformNow.AddDays(7));

			return new PointsTransactionBuilder()
				.WithAmount(100)
				.WithTariffId(Guid.NewGuid())
				.WithLineItem(defaultLineItem)
				.WithRange(utcTimeRange)
				.WithReason(Maybe<NonEmptyString>.Nothing)
				.WithTransactionTime(UtcTimeFactory.AnHourAgo);
		}
	}
}
