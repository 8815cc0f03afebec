using System.Collections.Generic;

namespace AlviVel.Common.Interfaces.Storage
{
    /// <summary>
    /// Extend the readonly repository to a full read/write repository.
    /// </summary>
    /// <typeparam name="T">Type of entity</typeparam>
    public interface IExtendedRepository<T> : IRepository<T>, IReadableRepository<T>, ICountableRepository
        where T : IIdentifiable
    {
        /// <summary>
        /// A member of the interface, so each implementation supplies it rather than an extension.
        /// </summary>
        IEnumerable<T> GetAll();
    }
}
