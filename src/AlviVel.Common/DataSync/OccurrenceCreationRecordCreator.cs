/*
 * Turns the property changes from one tracking update on a parent object into occurrence creation
 * records, one per changed property, all tied to the same user and parent.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.DataSync
{
	public class OccurrenceCreationRecordCreator : IOccurrenceCreationRecordCreator
	{
		private readonly TrackingUpdater _trackingUpdater;
		public OccurrenceCreationRecordCreator(TrackingUpdater trackingUpdater)
		{
			_trackingUpdater = trackingUpdater ?? throw new ArgumentNullException(nameof(trackingUpdater));
		}
		public List<OccurrenceCreationRecord<object>> CreateListOccurrenceCreationRecord<TParent>
		(
			Guid userId, 
			TParent parent,
			Func<TParent, TrackingUpdater, Update<TParent>> updater
		) where TParent : ISyncable
		{
			if (parent == null) { throw new ArgumentNullException(nameof(parent)); }
			if (updater == null) { throw new ArgumentNullException(nameof(updater)); }
			var records = new List<OccurrenceCreationRecord<object>>();
			// Every record stores the parent the caller passed in, not the update's result. An
			// update with no property changes yields an empty list.
			var update = updater.Invoke(parent, _trackingUpdater);
			var propertyUpdates = update.PropertyUpdates;
			foreach (var propertyUpdate in propertyUpdates)
			{
				records.Add(new OccurrenceCreationRecord<object>(userId, parent, propertyUpdate.PropertyName, propertyUpdate.Occurrence));
			}
			return records;
		}
	}
}
