/*
 * Reads table rows matching a query as TOut items, or checks whether any TInternal row passes a
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Table
{
    public interface ITabularReadableRepository<out TInternal, TOut>
    {
        Task<IEnumerable<TOut>> Where(ITableQuery query);
        Task<bool> Any(ITableQuery query, Func<TInternal, bool> predicate);
    }
}
