/*
 * Applies a caller-supplied domain update through the shared tracking updater, then persists it as
 * exactly one occurrence record. The caller's function produces an Update<T>. Its single property
 * change is paired with the updated object and the user id and sent to the injected command. The
 * same update is returned after the command finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.DataSync
{
	public class DomainUpdateOccurrenceCommandCoordinator : IDomainUpdater
	{
		private readonly IResultCommand<IEnumerable<IOccurrenceRecord<object>>> _command;
		private readonly TrackingUpdater _trackingUpdater;

		public DomainUpdateOccurrenceCommandCoordinator
		(
			IResultCommand<IEnumerable<IOccurrenceRecord<object>>> command,
			TrackingUpdater trackingUpdater
			)
		{
			_command = command ?? throw new ArgumentNullException(nameof(command));
			_trackingUpdater = trackingUpdater ?? throw new ArgumentNullException(nameof(trackingUpdater));
		}

		public async Task<Update<T>> PerformUpdate<T>
		(
			Guid userId,
			Func<TrackingUpdater, Update<T>> domainUpdater
		) where T : DomainObject
		{
			if (domainUpdater == null) { throw new ArgumentNullException(nameof(domainUpdater)); }

			var update = domainUpdater.Invoke(_trackingUpdater);

			// Single throws InvalidOperationException when the update has zero or several property
			// changes, so each call handles exactly one property.
			var propertyUpdate = update.PropertyUpdates.Single();

			var record = new OccurrenceCreationRecord<object>(userId, update.UpdatedValue, propertyUpdate.PropertyName, propertyUpdate.Occurrence);

			await _command.ExecuteAsync(record.ToSingleItemEnumerable());

			return update;
		}

	}

}
