/*
 * Rebuilds a dog's Points on demand. The given id is looked up as a dog; if one exists, its stored
 * points transactions are loaded and wrapped in a new Points that carries the dog's timestamps.
 * The time source and tracking updater injected here are handed to every Points built, so updates
 * made from those objects go through this same TrackingUpdater.
 */
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;
using AlviVel.Common.Support;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.DataSync;
using AlviVel.Common.UpdateTracking;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Facade
{
    public class PointsFacade : IRepositoryFacade<AlviVel.Common.Domain.Life.Points>
    {
        private readonly IRepositoryFacade<Dog> _dogFacade;
        private readonly ITimeNow _timeNow;
        private readonly TrackingUpdater _trackingUpdater;
        private readonly OccurrenceStorageAccessor _occurrenceStorageAccessor;

        public PointsFacade(IRepositoryFacade<Dog> dogFacade, ITimeNow timeNow, TrackingUpdater trackingUpdater, OccurrenceStorageAccessor occurrenceStorageAccessor)
        {
            if (dogFacade == null)
            {
                throw new System.ArgumentNullException("dogFacade", "[NullGuard] dogFacade is null.");
            }
            if (timeNow == null)
            {
                throw new System.ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }
            if (trackingUpdater == null)
            {
                throw new System.ArgumentNullException("trackingUpdater", "[NullGuard] trackingUpdater is null.");
            }
            if (occurrenceStorageAccessor == null)
            {
                throw new System.ArgumentNullException("occurrenceStorageAccessor", "[NullGuard] occurrenceStorageAccessor is null.");
            }

		_dogFacade = dogFacade;
		_timeNow = timeNow;
		_trackingUpdater = trackingUpdater;
		_occurrenceStorageAccessor = occurrenceStorageAccessor;
        }

        public async Task<Maybe<AlviVel.Common.Domain.Life.Points>> GetById(System.Guid id)
        {
            // The id is treated as a dog id; a missing dog gives Nothing without touching
            // occurrence storage.
            Maybe<Dog> dog = await _dogFacade.GetById(id);

		Maybe<AlviVel.Common.Domain.Life.Points> points = Maybe<AlviVel.Common.Domain.Life.Points>.Nothing;
		if (dog.HasValue)
		{
			// Transactions are keyed by the dog's Id and the name of the PointsTransactions
			// property, the same property that AddPointsTransaction points the updater at.
			var transactions = await _occurrenceStorageAccessor.GetOccurrence<Points, PointsTransaction>(dog.Value.Id,
				PropertyName.Create<Points>(p => p.PointsTransactions));

			// The resulting Points takes the dog's Id, Created and Modified, so its Id equals the
			// id that was asked for.
			points = new Points(
				dog.Value, 
				new PointsSeries(transactions), 
				_timeNow, 
				_trackingUpdater).ToMaybe();
		}

			if (points == null)
			{
				throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Life.Points>> AlviVel.Common.Facade.PointsFacade::GetById(System.Guid)' is null.");
			}

			return points;
        }
    }
}
