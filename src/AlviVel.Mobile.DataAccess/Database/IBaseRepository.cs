/*
 * Generic CRUD contract over a SQLite table of T, with lookups by Guid id or by expression
 * predicate and direct access to the async table query.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database
{
	public interface IBaseRepository<T> where T : class, new()
	{
		Task<List<T>> Get();

		Task<T> Get(Guid id);

		/// <summary>
		/// Both arguments are optional; TValue only types the ordering key.
		/// </summary>
		Task<List<T>> Get<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null);

		Task<T> Get(Expression<Func<T, bool>> predicate);

		AsyncTableQuery<T> AsQueryable();

		Task<int> Insert(T entity);

		Task<int> Update(T entity);

		Task<int> Delete(T entity);

		string SqlDateTimeConverter(DateTime datetime);
	}
}
