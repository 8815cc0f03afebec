/*
 * Reads items of reference type T that match a BlobQuery, returned asynchronously as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Storage;

namespace AlviVel.Common.Interfaces.Storage.Async
{
    public interface IAsyncReadableBlobRepository<T>
        where T : class
    {
        Task<IList<T>> Where(BlobQuery query);
    }
}
