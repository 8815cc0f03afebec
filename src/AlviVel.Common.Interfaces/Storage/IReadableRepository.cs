using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace AlviVel.Common.Interfaces.Storage
{
    /// <summary>
    /// Fixes the id type to Guid to match IIdentifiable.Id. Where takes an expression tree, not a
    /// compiled delegate.
    /// </summary>
    public interface IReadableRepository<T> : ISpecifiedIdReadableRepository<Guid, T>
        where T : IIdentifiable
    {
        /// <summary>
        /// Predicate the T values in the repository.
        /// Allow for selecting values from the repository.
        /// </summary>
        IEnumerable<T> Where(Expression<Func<T, bool>> predicate);
    }
}
