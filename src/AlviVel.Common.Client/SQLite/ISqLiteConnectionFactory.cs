using NullGuard;
using SQLite;

namespace AlviVel.Common.Client.SQLite
{
    public interface ISqLiteConnectionFactory
    {
        /// <summary>
        /// Path of the database file that connections open.
        /// </summary>
        string DbFilePath { get; }

        /// <summary>
        /// Create an async connection to the database, which is specified by the file path.
        /// </summary>
        [return: AllowNull]
        SQLiteAsyncConnection CreateAsyncConnection();
    }
}
