/*
 * Adds a helper that fetches every item from an async readable repository.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Common.Interfaces.Storage.Async
{
    public static class RepositoryExtensions
    {
        public static async Task<IEnumerable<T>> GetAll<T>(this IAsyncReadableRepository<T> repository)
            where T : class, IIdentifiable
        {
            // An always-true predicate makes Where match every item.
            return await repository.Where(item => true);
        }
    }
}
