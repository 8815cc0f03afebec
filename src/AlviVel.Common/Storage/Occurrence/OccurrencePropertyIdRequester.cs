/*
 * Maps a ClassProperty to a lasting Guid, and creates and saves a new id the first time a property
 * is seen. GetPropertyId reads through an async cache. The cache factory is given
 * GetOrCreatePropertyId as the way to produce an id, and that method asks the property store
 * before adding a new one.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Caching;
using AlviVel.Common.Support;

namespace AlviVel.Common.Storage.Occurrence
{
    public class OccurrencePropertyIdRequester : IOccurrencePropertyIdRequester
    {
        private readonly IAsyncCache<ClassProperty, Guid> _cache;
        private readonly IOccurrencePropertyStore _occurrencePropertyStore;

        public OccurrencePropertyIdRequester(
            IAsyncCacheFactory<ClassProperty, Guid> cacheFactory,
            IOccurrencePropertyStore occurrencePropertyStore)
        {
            if (cacheFactory == null) throw new ArgumentNullException(nameof(cacheFactory));
            if (occurrencePropertyStore == null) throw new ArgumentNullException(nameof(occurrencePropertyStore));
            
            _cache = cacheFactory.Make(GetOrCreatePropertyId);
            _occurrencePropertyStore = occurrencePropertyStore;
        }

        public async Task<Guid> GetPropertyId(ClassProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            
            return await _cache.Get(property);
        }

        private async Task<Guid> GetOrCreatePropertyId(ClassProperty property)
        {
            var id = await _occurrencePropertyStore
                .GetId(property);

            // An id already in the store wins. Only when the store has none is a random Guid made
            // and added, so later lookups for the same property return that Guid.
            if (id.HasValue) return id.Value;

            var propertyId = Guid.NewGuid();
            await _occurrencePropertyStore
                .Add(propertyId, property);
            return propertyId;
        }
    }
}
