using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace AlviVel.Common.Interfaces.Storage.Async
{
    /// <summary>
    /// Async form of IReadableRepository. Where returns an IList here, where the sync version
    /// returns IEnumerable.
    /// </summary>
    public interface IAsyncReadableRepository<T> : IAsyncSpecifiedIdReadableRepository<Guid, T>
        where T : class, IIdentifiable
    {
        /// <summary>
        /// Predicate the T values in the repository.
        /// Allow for selecting values from the repository.
        /// </summary>
        Task<IList<T>> Where(Expression<Func<T, bool>> predicate);
    }
}
