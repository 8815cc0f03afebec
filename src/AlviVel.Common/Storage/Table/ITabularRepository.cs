/*
 * Combines tabular reads with asynchronous writes of TIn reference types, and adds UpdateRange for
 * a sequence of items.
 */
using AlviVel.Common.Interfaces.Storage.Async;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Table
{
    public interface ITabularRepository<in TIn, out TInternal, TOut> 
        : ITabularReadableRepository<TInternal, TOut>
        , IAsyncWritableRepository<TIn>
        where TIn : class
    {
        Task UpdateRange(IEnumerable<TIn> data);
    }
}
