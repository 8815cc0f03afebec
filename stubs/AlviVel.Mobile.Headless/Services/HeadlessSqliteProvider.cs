// Stands in for the Android head's SQLite_Android (AlviVel.Mobile.Droid): the same two database files, in the data folder.
using System.IO;
using AlviVel.Mobile.DataAccess.Database;
using SQLite;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessSqliteProvider : ISQLiteProvider
    {
        /// <summary>
        /// Each call opens a new connection; the true flag stores DateTime values as ticks.
        /// </summary>
        public SQLiteAsyncConnection Database() => new SQLiteAsyncConnection(GetDbFilename(), true);

        public SQLiteConnection LegacyDatabase() => new SQLiteConnection(GetLegacyDbFilename(), true);

        public static string GetDbFilename() => Path.Combine(HeadlessOptions.DataFolder, "AlviVelPet.db3");

        public static string GetLegacyDbFilename() => Path.Combine(HeadlessOptions.DataFolder, "AlviVel.db3");

        public void ShareLegacyDatabaseFile()
        {
        }

        public void ShareCurrentDatabaseFile()
        {
        }
    }
}
