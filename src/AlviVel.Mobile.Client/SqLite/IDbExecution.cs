/*
 * Runs asynchronous work against a connection of type TConnection. PerformDbAction and
 * PerformDbFunction take a delegate, while ExecuteSql and QuerySql take raw SQL and return an int
 * or a list of T. Each method records the calling member's name through CallerMemberName and takes
 * a bypassLock flag that defaults to false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SQLite;

namespace AlviVel.Mobile.Client.SqLite
{
    public interface IDbExecution<out TConnection>
    {
        Task PerformDbAction(Func<TConnection, Task> function,
            [CallerMemberName] string caller = "",
            bool bypassLock = false);

        Task<TResult> PerformDbFunction<TResult>(Func<TConnection, Task<TResult>> function,
            [CallerMemberName] string caller = "",
            bool bypassLock = false);
            
        Task<int> ExecuteSql(string sql, [CallerMemberName] string caller = "",
            bool bypassLock = false);
        
        /// <summary>
        /// T needs a parameterless constructor so each result row can be built.
        /// </summary>
        Task<List<T>> QuerySql<T>(string sql, [CallerMemberName] string caller = "",
            bool bypassLock = false) where T : new();
    }
}
