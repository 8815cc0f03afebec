using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace AlviVel.Common.Client.SQLite
{
    /// <summary>
    /// TConnection is covariant, so an execution over a derived connection type can be used as one
    /// over its base.
    /// </summary>
    public interface IDbExecution<out TConnection>
    {
        /// <summary>
        /// This method is specifically for use with actions - like an update, insert or delete (something that doesn't return a result).
        /// </summary>
        Task PerformDbAction(Func<TConnection, Task> function, [CallerMemberName] string caller = "", bool bypassLock = false);

        /// <summary>
        /// This method is specifically for use with functions that return results - e.g., a select operation.
        /// </summary>
        Task<TResult> PerformDbFunction<TResult>(Func<TConnection, Task<TResult>> function, [CallerMemberName] string caller = "", bool bypassLock = false);

        /// <summary>
        /// Execute the supplied SQL statement. This could be an update, insert, delete or any statement that does not return a result.
        /// </summary>
        Task<int> ExecuteSql(string sql, [CallerMemberName] string caller = "", bool bypassLock = false);

        /// <summary>
        /// Execute the supplied SQL query that expects a result.
        /// </summary>
        Task<List<T>> QuerySql<T>(string sql, [CallerMemberName] string caller = "", bool bypassLock = false) where T : new();
    }
}
