using System.Threading.Tasks;
using AlviVel.Common.Client.Resiliency;
using SQLite;

namespace AlviVel.Common.Client.SQLite
{
    /// <summary>
    /// Entry point for database access and for removing the database file.
    /// </summary>
    public interface ISqLiteDbContext
    {
        /// <summary>
        /// Obtain a valid database execution instance.
        /// </summary>
        Task<IDbExecution<SQLiteAsyncConnection>> GetDbExecution();

        /// <summary>
        /// Delete the current database file.
        /// If resilient file operations is not null, 
        /// attempt to delete the file with the supplied resilient file operations instance.
        /// </summary>
        /// <param name="operations">attempt to delete the file resiliently.</param>
        void Delete(IResilientFileOperations operations);
    }
}
