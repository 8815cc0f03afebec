/*
 * Computes the total for a points series by wrapping the series in a temporary points object and
 * reading that object's total.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Extensions;
using AlviVel.Common.NullGuard;
using AlviVel.Common.Shared;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.DataSync.Services
{
    public class PointsTotaller : IPointsTotaller
    {
        private readonly ITimeNow _timeNow;
        private readonly TrackingUpdater _trackingUpdater;

        public PointsTotaller([NotNull] ITimeNow timeNow, [NotNull] TrackingUpdater trackingUpdater)
        {
            _timeNow = timeNow;
            _trackingUpdater = trackingUpdater;
        }

        public int CalculateTotalPoints([NotNull] PointsSeries pointsSeries)
        {
            // The same client-side timestamp fills both timestamp arguments, and the dog id is a
            // fresh random one, because the object exists only to sum the series and is not stored
            // here.
            var traceableThisTimestamp = new TraceableTimestamp(ApplicationComponent.Client, _timeNow.UtcNow);
            var points = new Points(Guid.NewGuid().ToId<Dog>(), traceableThisTimestamp, traceableThisTimestamp,
                pointsSeries, _timeNow, _trackingUpdater);
            return points.TotalPoints;
        }
    }
}
