/*
 * Wraps an IBaseRepository of stored rows so that callers can read a row by id as the mapped type
 * T inside a Maybe. Every other member of the interface throws NotSupportedException. Subclasses
 * only fix the two type arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Database;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain
{
    public abstract class EncapsulatedRepositoryAdapter<T, TStored> : IAsyncEncapsulatedRepository<T, TStored>
        where T : class, IIdentifiable
        where TStored : class, IStoreable, new()
    {
        private readonly IBaseRepository<TStored> _repository;
        private readonly IMap _mapper;
        protected EncapsulatedRepositoryAdapter(IBaseRepository<TStored> repository, IMap mapper)
        {
            _repository = repository;
            _mapper = mapper;
        }

        public async Task<Maybe<T>> FindById(Guid id)
        {
            var stored = await _repository.Get(id);
            // A missing row becomes Maybe.Nothing; a found row is mapped to T and then wrapped.
            return stored == null ? Maybe<T>.Nothing : _mapper.MapTo<T>(stored).ToMaybe();
        }

        /// <summary>
        /// Each of these members throws when called, instead of returning a faulted task.
        /// </summary>
        public Task Add(T data) => throw NotSupported();
        public Task Delete(T data) => throw NotSupported();
        public Task Update(T newData) => throw NotSupported();
        public Task<IList<T>> Where(Expression<Func<TStored, bool>> predicate) => throw NotSupported();
        public Task<IList<T>> Where(Expression<Func<T, bool>> predicate) => throw NotSupported();

        private static NotSupportedException NotSupported() => new NotSupportedException("Currently only FindById is used by the SDK");
    }
}
