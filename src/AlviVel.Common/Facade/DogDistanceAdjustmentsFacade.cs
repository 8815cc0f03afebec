/*
 * Builds the distance adjustments for one dog. The dog is looked up first through the injected dog
 * facade, and a missing dog returns Nothing. Otherwise the dog's Id is the partition key for
 * reading the DistanceAdjustments occurrences through OccurrenceStorageAccessor. The occurrences
 * are wrapped in a DistanceAdjustmentSeries and combined with the dog's identity and timestamps.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Collections;
using AlviVel.Common.DataSync;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Mutator;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;
using static AlviVel.Maybe.MaybeConversions;

namespace AlviVel.Common.Facade
{
    public class DogDistanceAdjustmentsFacade : IRepositoryFacade<DogDistanceAdjustments>
    {
        /// <summary>
        /// Looked up before anything else: a failed dog lookup ends GetById before occurrence
        /// storage is touched.
        /// </summary>
        private readonly IRepositoryFacade<Dog> _dogFacade;

        private readonly OccurrenceStorageAccessor _occurrenceStorageAccessor;

        public DogDistanceAdjustmentsFacade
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

        public async Task<Maybe<DogDistanceAdjustments>> GetById(Guid id) 
        {
            Maybe<Dog> maybeDog = await _dogFacade.GetById(id);
            if (!maybeDog.HasValue) { return Nothing; }

            // The partition key comes from the looked-up dog's Id rather than the raw id argument.
            // The table is chosen for DogDistanceAdjustments and filtered to the
            // DistanceAdjustments property.
            IEnumerable<Occurrence<DistanceAdjustment>> distanceAdjustmentOccurrences = await _occurrenceStorageAccessor
                .GetOccurrence
                <DogDistanceAdjustments, DistanceAdjustment>
                ( maybeDog.Value.Id
                , PropertyName.Create<DogDistanceAdjustments>(a => a.DistanceAdjustments)
                );

            DistanceAdjustmentSeries distanceAdjustments = new DistanceAdjustmentSeries(distanceAdjustmentOccurrences);

            // Created and Modified are copied from the dog, so these timestamps describe the dog
            // record, not when any adjustment was stored.
            return (new DogDistanceAdjustments(new Id<Dog>(maybeDog.Value.Id), distanceAdjustments, 
                maybeDog.Value.Created, maybeDog.Value.Modified))
                .ToMaybe();
        }
    }
}
