/*
 * Supplies the database file path and creates async SQLite connections.
 */
using SQLite;

namespace AlviVel.Mobile.Client.SqLite
{
    public interface ISqLiteConnectionFactory
    {
        string DbFilePath { get; }
        SQLiteAsyncConnection CreateAsyncConnection();
    }
}
