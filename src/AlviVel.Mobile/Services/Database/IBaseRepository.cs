using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace AlviVel.Mobile.Services.Database
{
    /// <summary>
    /// Generic base for the typed repositories. T must be a class with a public parameterless
    /// constructor, which SQLite's generic table API needs in order to build rows.
    /// </summary>
    public interface IBaseRepository<T> where T : class, new()
    {
        Task<List<T>> Get();

        Task<T> Get(Guid id);

        /// <summary>
        /// The predicate and orderBy both default to null. TValue is the type of the ordering key.
        /// </summary>
        Task<List<T>> Get<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null);

        Task<T> Get(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// Returns the SQLite AsyncTableQuery, so callers can compose queries that these methods do
        /// not cover.
        /// </summary>
        AsyncTableQuery<T> AsQueryable();

        Task<int> Insert(T entity);

        Task<int> Update(T entity);

        Task<int> Delete(T entity);

        string SqlDateTimeConverter(DateTime datetime);
    }
}
