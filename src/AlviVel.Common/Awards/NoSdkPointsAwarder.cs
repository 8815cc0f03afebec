/*
 * Records points transactions for a dog without going through a separate SDK. Each transaction is
 * added to a fresh, empty points object, and the single property update that the add produces is
 * stored at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.NullGuard;
using AlviVel.Common.Time;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.Awards
{
    public class NoSdkPointsAwarder : IPointsAwarder
    {
        private readonly IStoreOccurrences _storeOccurrences;
        private readonly ITimeNow _timeNow;
        private readonly TrackingUpdater _trackingUpdater;

        public NoSdkPointsAwarder([NotNull] ITimeNow timeNow, [NotNull] TrackingUpdater trackingUpdater,
            [NotNull] IStoreOccurrences storeOccurrences)
        {
            _timeNow = timeNow;
            _trackingUpdater = trackingUpdater;
            _storeOccurrences = storeOccurrences;
        }

        public async Task Award([NotNull] Dog dog, [NotNull] ICollection<PointsTransaction> pointsTransactions)
        {
            // Because this starts from empty points, the stored updates reflect only the
            // transactions passed in; an empty collection stores nothing.
            var points = Points.EmptyPointsForDog(dog, _timeNow, _trackingUpdater);
            foreach (var pointsTransaction in pointsTransactions)
            {
                // Single throws if adding a transaction yields zero or several property updates;
                // stores are awaited one after another in collection order.
                var propertyUpdate = points.AddPointsTransaction(pointsTransaction).PropertyUpdates.Single();
                await _storeOccurrences.StoreOccurrences(propertyUpdate, points);
            }
        }
    }
}
