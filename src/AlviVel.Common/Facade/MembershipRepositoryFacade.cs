/*
 * Reads a membership by id from an asynchronous repository of MembershipBasic records and returns
 * it as a Membership. The lookup, occurrence mutation and mapping are all supplied by the
 * RepositoryFacade base class. The record is mutated before mapping.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Maybe;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Mutator;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace AlviVel.Common.Facade
{
    public class MembershipRepositoryFacade<TStored> : RepositoryFacade<MembershipBasic, TStored>, IRepositoryFacade<Membership>
        where TStored : class, IStorableEntity, new()
    {
        /// <summary>
        /// The null checks run only after the base constructor has already received these
        /// arguments.
        /// </summary>
        public MembershipRepositoryFacade([NotNull] IAsyncEncapsulatedRepository<MembershipBasic, TStored> repository,
            [NotNull] IEnumerable<IOccurrencesMutator<MembershipBasic>> occurrencesMutators,
            [NotNull] IMap mapper)
                : base(repository, occurrencesMutators, mapper)
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));
            if (occurrencesMutators == null)
                throw new ArgumentNullException(nameof(occurrencesMutators));
            if (mapper == null)
                throw new ArgumentNullException(nameof(mapper));
        }

        public async Task<Maybe<Membership>> GetById(Guid id)
        {
            // ConfigureAwait(false) lets each continuation resume off the caller's synchronisation
            // context.
            Maybe<MembershipBasic> initialisedEntity = await Repository.FindById(id).ConfigureAwait(continueOnCapturedContext: false);
            if (!initialisedEntity.HasValue)
                return Maybe<Membership>.Nothing;

            // Mutation runs on the found entity before mapping, so whatever MutateOccurrences
            // changes on it is present in the Membership returned. A missing id skips both steps.
            await MutateOccurrences(initialisedEntity.Value).ConfigureAwait(continueOnCapturedContext: false);

            return Mapper.MapTo<Membership>(initialisedEntity.Value).ToMaybe();
        }
    }
}
