/*
 * Supplies an async SQLite connection for the current database, a synchronous connection for the
 * legacy one, and an action to share each database file.
 */
using SQLite;

namespace AlviVel.Mobile.Services.Database
{
    public interface ISQLiteProvider
    {
        SQLiteAsyncConnection Database();

        SQLiteConnection LegacyDatabase();

        void ShareLegacyDatabaseFile();

        void ShareCurrentDatabaseFile();
    }
}
