/*
 * Loads a DogBasic by id from an async encapsulated repository, applies the registered occurrence
 * mutators to it, and maps the result to Dog. The base RepositoryFacade receives the repository,
 * mutators and mapper, and exposes them here as Repository, MutateOccurrences and Mapper.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Mutator;
using AlviVel.Maybe;
using static AlviVel.Maybe.MaybeConversions;

namespace AlviVel.Common.Facade
{
    public class DogRepositoryFacade<TStored> : RepositoryFacade<DogBasic, TStored>, IRepositoryFacade<Dog>
    where TStored : class, IStorableEntity, new()
    {
        public DogRepositoryFacade
        ( IAsyncEncapsulatedRepository<DogBasic, TStored> repository
        , IEnumerable<IOccurrencesMutator<DogBasic>>      occurrencesMutators
        , IMap                                            mapper
        )
        : base(repository: repository, occurrencesMutators: occurrencesMutators, mapper: mapper)
        {
            // The base constructor has already been called with these arguments, so these checks
            // run only after it returns.
            if (repository == null) {
                throw new ArgumentNullException(nameof(repository),
                    "[NullGuard] repository is null.");
            }

            if (occurrencesMutators == null) {
                throw new ArgumentNullException(nameof(occurrencesMutators),
                    "[NullGuard] occurrencesMutators is null.");
            }

            if (mapper == null) {
                throw new ArgumentNullException(nameof(mapper),
                    "[NullGuard] mapper is null.");
            }
        }

        public async Task<Maybe<Dog>> GetById(Guid id) 
        {
            // A Nothing from FindById short-circuits, so mutators and mapper are never invoked for
            // an unknown id.
            Maybe<DogBasic> dog = await Repository.FindById(id);

            if (!dog.HasValue) {
                return Nothing;
            }

            // The result of MutateOccurrences is not used; it acts on dog.Value itself. It must
            // therefore run before MapTo for the mapped Dog to include the mutated occurrences.
            await MutateOccurrences(dog.Value);

            return Mapper.MapTo<Dog>(dog.Value).ToMaybe();
        }
    }
}
