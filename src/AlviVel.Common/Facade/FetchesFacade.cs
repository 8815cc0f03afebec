/*
 * Builds the fetches for one dog. The dog is resolved through the dog facade, and Nothing is
 * returned when it is absent. Otherwise the occurrences of the All property are read from the
 * Fetches table under the dog's Id partition and wrapped in a FetchSeries. Unlike the
 * distance-adjustment facade, the whole Dog object is handed to the result rather than only its id
 * and timestamps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Collections;
using AlviVel.Common.DataSync;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using static AlviVel.Maybe.MaybeConversions;

namespace AlviVel.Common.Facade
{
    public class FetchesFacade : IRepositoryFacade<Fetches>
    {
        private readonly IRepositoryFacade<Dog> _dogFacade;

        private readonly OccurrenceStorageAccessor _occurrenceStorageAccessor;

        public FetchesFacade
        ( IRepositoryFacade<Dog>     dogFacade
        , OccurrenceStorageAccessor occurrenceStorageAccessor
        )
        {
            if (dogFacade == null) {
                throw new ArgumentNullException(nameof(dogFacade),
                    "[NullGuard] dogFacade is null.");
            }

            if (occurrenceStorageAccessor == null) {
                throw new ArgumentNullException(nameof(occurrenceStorageAccessor),
                    "[NullGuard] occurrenceStorageAccessor is null.");
            }

            _dogFacade                 = dogFacade;

            _occurrenceStorageAccessor = occurrenceStorageAccessor;
        }

        public async Task<Maybe<Fetches>> GetById(Guid id) 
        {
            Maybe<Dog> maybeDog = await _dogFacade.GetById(id);

            if (!maybeDog.HasValue) { return Nothing; }

            // GetOccurrence<Fetches, Fetch> picks the table from typeof(Fetches) and casts each
            // stored value to Fetch.
            IEnumerable<Occurrence<Fetch>> fetchOccurrences = await _occurrenceStorageAccessor
                .GetOccurrence
                <Fetches, Fetch>
                ( maybeDog.Value.Id
                , PropertyName.Create<Fetches>(f => f.All)
                );

            // The sequence from GetOccurrence is a deferred LINQ projection. Each CastValue<Fetch>
            // runs whenever FetchSeries enumerates it, so a failing cast surfaces at that point
            // rather than inside the accessor.
            FetchSeries fetches = new FetchSeries(fetchOccurrences);

            return new Fetches(maybeDog.Value, fetches)
                .ToMaybe();
        }
    }
}
