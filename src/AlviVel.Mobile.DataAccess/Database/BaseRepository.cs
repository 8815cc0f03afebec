/*
 * Gives each entity type simple async CRUD over a shared SQLiteAsyncConnection: list, filter and
 * order, look up by key or by predicate, insert, update and delete. The non-generic base class
 * holds one semaphore that all repositories can use to serialise their multi-step operations. The
 * constructor rejects a null connection, so a repository can only be built after the database has
 * been opened.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.Utilities.Exceptions;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    public class BaseRepository
    {
        /// <summary>
        /// Declared in the non-generic class, so every BaseRepository&lt;T&gt;, whatever its T,
        /// shares this one semaphore with a single slot; a static field in the generic class would
        /// give one semaphore per T instead.
        /// </summary>
        protected static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);
    }

    public class BaseRepository<T> : BaseRepository, IBaseRepository<T> where T : class, new()
    {
        public BaseRepository(SQLiteAsyncConnection db)
        {
            Connection = db;
            ValidateDatabaseConnection();
        }

        public SQLiteAsyncConnection Connection { get; }

        public AsyncTableQuery<T> AsQueryable()
        {
            return Connection.Table<T>();
        }

        public virtual async Task<List<T>> Get()
        {
            return await Connection.Table<T>().ToListAsync();
        }

        /// <summary>
        /// Either argument may be null. The filter is applied before the ordering, and with both
        /// null this returns every row.
        /// </summary>
        public async Task<List<T>> Get<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null)
        {
            var query = Connection.Table<T>();
            if (predicate != null)
                query = query.Where(predicate);

            if (orderBy != null)
                query = query.OrderBy(orderBy);

            return await query.ToListAsync();
        }

        public async Task<T> Get(Guid id)
        {
            // Finds by primary key; sqlite-net returns null when no row matches.
            return await Connection.FindAsync<T>(id);
        }

        /// <summary>
        /// Returns the first row that matches the predicate, or null.
        /// </summary>
        public async Task<T> Get(Expression<Func<T, bool>> predicate)
        {
            return await Connection.FindAsync<T>(predicate);
        }

        public async Task<int> Insert(T entity)
        {
            // Returns the number of rows that sqlite-net reports as inserted.
            return await Connection.InsertAsync(entity);
        }

        public async Task<int> Update(T entity)
        {
            return await Connection.UpdateAsync(entity);
        }

        public async Task<int> Delete(T entity)
        {
            return await Connection.DeleteAsync(entity);
        }

        public void ValidateDatabaseConnection()
        {
            if (Connection == null)
                throw new AlviVelDatabaseException("Sqlite database connection is null, have you called Init() on the IAlviVelDatabase implementation?", AlviVelException.ExternalCode.NullDbConnection);
        }

        public string SqlDateTimeConverter(DateTime datetime)
        {
            // The fields are written without zero padding, so hour 9 and minute 7 appear as "9:7".
            var sqlDateTime = "{0}-{1}-{2} {3}:{4}:{5}.{6}";
            return string.Format(sqlDateTime, datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second, datetime.Millisecond);
        }
    }
}
