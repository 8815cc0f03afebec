/*
 * Declares async database access for one entry type: predicate filtering, single and bulk add,
 * update, and composed queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace AlviVel.Common.Interfaces.Storage.Async
{
    public interface IDatabaseAccessor<T>
    {
        Task<IEnumerable<T>> Where(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// The caller shapes the source IQueryable, and the projected results come back as a list.
        /// </summary>
        Task<List<TOut>> Query<TOut>(Func<IQueryable<T>, IQueryable<TOut>> queryExecute);

        Task Add(T entry);

        Task AddRange(List<T> entries);

        Task Update(T newValue);
    }
}
