/*
 * Hands out the database executor asynchronously and deletes the database through
 * IResilientFileOperations.
 */
using System.Threading.Tasks;
using Polly;
using Polly.Fallback;
using AlviVel.Mobile.Client.Resiliency;
using SQLite;

namespace AlviVel.Mobile.Client.SqLite
{
    public interface ISqLiteDbContext
    {
        Task<IDbExecution<SQLiteAsyncConnection>> GetDbExecution();
        void Delete(IResilientFileOperations operations);
    }
}
