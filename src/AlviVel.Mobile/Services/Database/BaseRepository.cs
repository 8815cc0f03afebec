/*
 * Generic CRUD repository over a sqlite-net async connection, shared by the table-specific
 * repositories. Each call goes straight to the connection with no caching, and the constructor
 * refuses a null connection, which is how use before database Init shows up.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common;
using SQLite;

namespace AlviVel.Mobile.Services.Database
{
    public class BaseRepository
    {
        /// <summary>
        /// Declared on the non-generic base, so a single one-slot semaphore is shared by every
        /// repository type rather than one per T.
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
        /// Both arguments are optional: with neither it returns the whole table, and the filter is
        /// applied before the ascending ordering. TValue only types the order key, so callers must
        /// still name it when passing no orderBy.
        /// </summary>
        public async Task<List<T>> Get<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null)
        {
            var query = Connection.Table<T>();

            if (predicate != null)
            {
                query = query.Where(predicate);
            }

            if (orderBy != null)
            {
                query = query.OrderBy(orderBy);
            }

            return await query.ToListAsync();
        }

        /// <summary>
        /// Looks up by primary key; sqlite-net returns null when no row matches.
        /// </summary>
        public async Task<T> Get(Guid id)
        {
             return await Connection.FindAsync<T>(id);
        }

        public async Task<T> Get(Expression<Func<T, bool>> predicate)
        {
            return await Connection.FindAsync(predicate);
        }

        /// <summary>
        /// Returns the row count reported by sqlite-net, as do Update and Delete.
        /// </summary>
        public async Task<int> Insert(T entity)
        {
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
                throw new AlviVelDatabaseException("Sqlite database connection is null, have you called Init() on the IAlviVelDatabase implementation?", AlviVelException.ExternalCode.DatabaseConnFailure);
        }

        /// <summary>
        /// Builds text with no zero padding: 9 hours, 5 minutes and 7 seconds gives 9:5:7, and a
        /// month of 3 is written as 3.
        /// </summary>
        public string SqlDateTimeConverter(DateTime datetime)
        {
            return $"{datetime.Year}-{datetime.Month}-{datetime.Day} {datetime.Hour}:{datetime.Minute}:{datetime.Second}.{datetime.Millisecond}";
        }
    }
}
