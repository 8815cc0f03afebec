/*
 * Read facades that load a basic entity by id through an async encapsulated repository and map it
 * to a domain type with IMap. The abstract base holds the repository, the occurrences mutators and
 * the mapper, all supplied through its constructor. The subscription plan membership and web
 * membership facades run every mutator on a found entity before mapping it. The user facade maps
 * straight away without mutation. An unknown id yields Maybe Nothing in all three.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Mutator;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Maybe;

namespace AlviVel.Common.Facade
{
    /// <summary>
    /// T is the syncable basic type the repository returns, and TStored is the storable type it is
    /// kept as.
    /// </summary>
    public abstract class RepositoryFacade<T, TStored>
    where T : class, ISyncable
    where TStored
    : class, IStorableEntity, new()
    {
        protected readonly IAsyncEncapsulatedRepository<T, TStored> Repository;
        protected readonly IEnumerable<IOccurrencesMutator<T>> OccurrencesMutators;
        protected readonly IMap Mapper;

        protected RepositoryFacade
        (
            IAsyncEncapsulatedRepository<T, TStored> repository,
            IEnumerable<IOccurrencesMutator<T>> occurrencesMutators,
            IMap mapper
        )
        {
            Repository = repository;
            OccurrencesMutators = occurrencesMutators;
            Mapper = mapper;
        }

        /// <summary>
        /// Awaits each mutator in turn, in the order the enumerable gives, inside a thread-pool
        /// task. The caller then maps this same instance, so any change a mutator makes to it shows
        /// in the result. An empty mutator list leaves it as loaded.
        /// </summary>
        protected async Task MutateOccurrences(T basic)
        {
            await Task.Run(async () =>
            {
                foreach (var occurrencesMutator in OccurrencesMutators)
                {
                    await occurrencesMutator.Mutate(basic);
                }
            });
        }
    }

    public class SubscriptionPlanMembershipRepositoryFacade<TStored> : RepositoryFacade<SubscriptionPlanMembershipBasic, TStored>
        , IRepositoryFacade<SubscriptionPlanMembership>
        where TStored
        : class, IStorableEntity, new()
    {
        public SubscriptionPlanMembershipRepositoryFacade
        (
            IAsyncEncapsulatedRepository<SubscriptionPlanMembershipBasic, TStored> repository,
            IEnumerable<IOccurrencesMutator<SubscriptionPlanMembershipBasic>> occurrencesMutators,
            IMap mapper
        )
        : base(repository, occurrencesMutators, mapper)
        {
        }

        public async Task<Maybe<SubscriptionPlanMembership>> GetById(Guid id)
        {
            var result = await Repository.FindById(id);
            // The early return skips mutation and mapping when nothing was found.
            if (!result.HasValue)
            {
                return Maybe<SubscriptionPlanMembership>.Nothing;
            }

            // Mutation has to finish before mapping, or the mapped object would miss its changes.
            await MutateOccurrences(result.Value);
            return Mapper.MapTo<SubscriptionPlanMembership>(result.Value).ToMaybe();
        }
    }

    public class UserRepositoryFacade<TStored> : RepositoryFacade<UserBasic, TStored>
        , IRepositoryFacade<User>
        where TStored
        : class, IStorableEntity, new()
    {
        public UserRepositoryFacade
        (
            IAsyncEncapsulatedRepository<UserBasic, TStored> repository,
            IEnumerable<IOccurrencesMutator<UserBasic>> occurrencesMutators,
            IMap mapper
        )
        : base(repository, occurrencesMutators, mapper)
        {
        }

        public async Task<Maybe<User>> GetById(Guid id)
        {
            var result = await Repository.FindById(id);

            // Select maps only when a value is present. No occurrences mutator runs here, unlike
            // the other two facades.
            return result.Select(Mapper.MapTo<User>);
        }
    }

    public class WebMembershipRepositoryFacade<TStored> : RepositoryFacade<WebMembershipBasic, TStored>
        , IRepositoryFacade<WebMembership>
        where TStored
        : class, IStorableEntity, new()
    {
        public WebMembershipRepositoryFacade
        (
            IAsyncEncapsulatedRepository<WebMembershipBasic, TStored> repository,
            IEnumerable<IOccurrencesMutator<WebMembershipBasic>> occurrencesMutators,
            IMap mapper
        )
        : base(repository, occurrencesMutators, mapper)
        {
        }

        public async Task<Maybe<WebMembership>> GetById(Guid id)
        {
            var result = await Repository.FindById(id);
            if (!result.HasValue)
            {
                return Maybe<WebMembership>.Nothing;
            }

            // This follows the same lookup, mutate, then map order as the subscription plan
            // membership facade.
            await MutateOccurrences(result.Value);
            return Mapper.MapTo<WebMembership>(result.Value).ToMaybe();
        }
    }
}
