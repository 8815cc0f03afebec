using System.Threading.Tasks;
using AlviVel.Maybe;

namespace AlviVel.Common.Interfaces.Storage.Async
{
    /// <summary>
    /// Async form of ISpecifiedIdReadableRepository: await the task, then check the Maybe for
    /// absence.
    /// </summary>
    public interface IAsyncSpecifiedIdReadableRepository<in TId, TReturn>
    {
        /// <summary>
        /// Attempt to fetch a specified item from the repository.
        /// </summary>
        /// <param name="id">Unique ID of the entry to be retrieved.</param>
        /// <returns>A 'Found' Result with the entry. Or a 'Not Found' Result</returns>
        Task<Maybe<TReturn>> FindById(TId id);
    }
}
