/*
 * Creates PointsSeries fixtures for one membership, either from a single transaction (now or at a
 * given time) or from transactions spaced evenly across a range.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.DataGeneration.Factories.DataSync;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
	public static class PointsSeriesFactory
	{
		public static PointsSeries SingleTransaction(Guid membershipId)
			=> new PointsSeries(OccurrenceFactory.PointsTransactionNow(membershipId).ToSingleItemEnumerable());

		public static PointsSeries SingleTransactionAt(Guid membershipId, UtcTime utcTime)
			=> new PointsSeries(OccurrenceFactory.PointsTransaction(membershipId, utcTime).ToSingleItemEnumerable());

		public static PointsSeries MultipleTransactions(
			Guid membershipId,
			UtcTimeRange timeRange,
			TimePeriod timeBetweenTransactions)
		{
			var transactions = new List<Occurrence<PointsTransaction>>();

			// Both ends are included. A range from 0 h to 2 h stepped by 1 h gives transactions at
			// 0 h, 1 h and 2 h, and a step that jumps past Maximum stops after the last time
			// within it.
			for (var currentUtcTime = timeRange.Minimum; currentUtcTime <= timeRange.Maximum; currentUtcTime = currentUtcTime.AddPeriod(timeBetweenTransactions))
			{
				transactions.Add(OccurrenceFactory.PointsTransaction(membershipId, currentUtcTime));
			}

			return new PointsSeries(transactions);
		}
	}
}
