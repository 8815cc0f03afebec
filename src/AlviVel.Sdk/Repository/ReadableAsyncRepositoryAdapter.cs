/*
 * Exposes an encapsulated async repository as a read-only, Guid-keyed repository of T. Lookups by
 * id pass straight through to the wrapped repository. Filtering loads every stored item, maps each
 * one to T with the mapper, and then applies the predicate in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Maybe;

namespace AlviVel.Sdk.Repository
{
    internal class ReadableAsyncRepositoryAdapter<T, TEntity> : IAsyncReadableRepository<T>, IAsyncSpecifiedIdReadableRepository<Guid, T>
        where T : class, IIdentifiable
        where TEntity : class, IStorableEntity, new()
    {
        private readonly IAsyncEncapsulatedRepository<T, TEntity> _repository;
        private readonly IMap _mapper;

        internal ReadableAsyncRepositoryAdapter(IAsyncEncapsulatedRepository<T, TEntity> repository, IMap mapper)
        {
            _repository = repository;
            _mapper = mapper;
        }

        public Task<Maybe<T>> FindById(Guid id)
        {
            return _repository.FindById(id);
        }

        public async Task<IList<T>> Where([NotNull] Expression<Func<T, bool>> predicate)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));

            // The predicate is compiled and run only after mapping, so the store never sees it and
            // every stored item is loaded and mapped on each call. An empty store yields an empty
            // list.
            IList<T> results = (await _repository
                .Where(e => true))
                .Select(e => _mapper.MapTo<T>(e))
                .Where(predicate.Compile())
                .ToList();

            return results;
        }
    }
}
