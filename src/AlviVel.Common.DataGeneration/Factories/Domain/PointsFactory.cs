/*
 * Builds Points fixtures that share one dog, the platform time source and the real tracking
 * updater. They differ only in their series: one given by the caller, one transaction at a chosen
 * time, or one transaction now.
 */
using System;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
	public static class PointsFactory
	{
		public static Points WithSeries(Guid membershipId, PointsSeries series)
			=> new Points(
				dog: DogFactory.DogWithV2Monitor,
				series: series,
				timeNow: TimeNowFactory.PlatformTime,
				trackingUpdater: TrackingUpdaterFactory.Real);

		/// <summary>
		/// The membership id goes to PointsSeriesFactory, which places a single transaction at
		/// utcTime.
		/// </summary>
		public static Points OneTransactionAt(Guid membershipId, UtcTime utcTime)
			=> new Points(
				dog: DogFactory.DogWithV2Monitor,
				series: PointsSeriesFactory.SingleTransactionAt(membershipId, utcTime),
				timeNow: TimeNowFactory.PlatformTime,
				trackingUpdater: TrackingUpdaterFactory.Real);

		public static Points OneTransaction(Guid membershipId)
			=> new Points(
				dog: DogFactory.DogWithV2Monitor,
				series: PointsSeriesFactory.SingleTransaction(membershipId),
				timeNow: TimeNowFactory.PlatformTime,
				trackingUpdater: TrackingUpdaterFactory.Real);
	}
}
