/*
 * Records when a class property was last updated under a given parent id. TrySaveLastUpdated first
 * turns the property into its stored Guid through the id requester, then passes that id, the
 * parent id and the time to the last-updated store, so the store works with ids rather than
 * ClassProperty objects.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.Occurrence
{
    public class OccurrenceLastUpdatedService : IOccurrenceLastUpdatedService
    {
        private readonly IOccurrencePropertyIdRequester _occurrencePropertyIdRequester;
        private readonly IOccurrenceLastUpdatedStore _occurrenceLastUpdatedStore;

        public OccurrenceLastUpdatedService(
            IOccurrencePropertyIdRequester occurrencePropertyIdRequester,
            IOccurrenceLastUpdatedStore occurrenceLastUpdatedStore)
        {
            if (occurrencePropertyIdRequester == null)
                throw new ArgumentNullException(nameof(occurrencePropertyIdRequester));
            if (occurrenceLastUpdatedStore == null) throw new ArgumentNullException(nameof(occurrenceLastUpdatedStore));
            
            _occurrencePropertyIdRequester = occurrencePropertyIdRequester;
            _occurrenceLastUpdatedStore = occurrenceLastUpdatedStore;
        }

        /// <summary>
        /// parentId is not checked, so Guid.Empty is passed on unchanged. Exceptions from the
        /// requester or the store are not caught here and reach the caller.
        /// </summary>
        public async Task TrySaveLastUpdated(ClassProperty property, Guid parentId, UtcTime time)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (time == null) throw new ArgumentNullException(nameof(time));
            
            var propertyId = await _occurrencePropertyIdRequester.GetPropertyId(property);
            await _occurrenceLastUpdatedStore.StoreLastUpdated(propertyId, parentId, time);
        }
    }
}
