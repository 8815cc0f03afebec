/*
 * Hands out connections to the current and legacy SQLite databases and lets either database file
 * be shared.
 */
using PCLStorage;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database
{
	public interface ISQLiteProvider
	{
		SQLiteAsyncConnection Database();
		SQLiteConnection LegacyDatabase();
		void ShareLegacyDatabaseFile();
		void ShareCurrentDatabaseFile();
	}
}
