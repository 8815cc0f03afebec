/*
 * Declares an async repository whose Where filters over a separate stored type, while results come
 * back as the identifiable type.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace AlviVel.Common.Interfaces.Storage.Async
{
    public interface IAsyncEncapsulatedRepository<T, TStored> : IAsyncRepository<T>
        where T : class, IIdentifiable
        where TStored : class, IStoreable
    {
        Task<IList<T>> Where(Expression<System.Func<TStored, bool>> predicate);
    }
}
