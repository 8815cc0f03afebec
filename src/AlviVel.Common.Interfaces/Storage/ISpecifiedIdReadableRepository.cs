using AlviVel.Common.Shared;
using AlviVel.Maybe;

namespace AlviVel.Common.Interfaces.Storage
{
    /// <summary>
    /// TId is only taken in, hence contravariant. An absent entry is expressed through Maybe.
    /// </summary>
    public interface ISpecifiedIdReadableRepository<in TId, TReturn>
    {
        /// <summary>
        /// Attempt to fetch a specified item from the repository.
        /// </summary>
        /// <param name="id">Unique ID of the entry to be retrieved.</param>
        /// <returns>A 'Found' Result with the entry. Or a 'Not Found' Result</returns>
        Maybe<TReturn> FindById(TId id);
    }
}
