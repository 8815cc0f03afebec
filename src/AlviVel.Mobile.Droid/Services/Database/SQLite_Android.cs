/*
 * Opens connections to two SQLite files in the Personal special folder. The current database uses
 * an async connection and the legacy database a synchronous one. Each call to Database or
 * LegacyDatabase opens a new connection, and the caller owns it. The true argument tells
 * sqlite-net to store DateTime values as ticks. The static filename helpers let other code find
 * the files without creating an instance.
 */
using System;
using Android.Runtime;
using AlviVel.Mobile.DataAccess.Database;
using SQLite;
using System.IO;
using Environment = System.Environment;

namespace AlviVel.Mobile.Droid.Services.Database
{
    public class SQLite_Android : ISQLiteProvider
    {
        /// <summary>
        /// Preserve keeps the linker from removing this constructor. It is needed because the type
        /// is created through dependency injection, not by direct calls.
        /// </summary>
        [Preserve]
        public SQLite_Android() { }

        public SQLiteAsyncConnection Database()
            => new SQLiteAsyncConnection(GetDbFilename(), true);

        public static string GetDbFilename()
        {
            const string filename = "AlviVelPet.db3";
            return Path.Combine(DatabaseDir(), filename);
        }

        public SQLiteConnection LegacyDatabase()
            => new SQLiteConnection(GetLegacyDbFilename(), true);

        public static string GetLegacyDbFilename()
        {
            const string filename = "AlviVel.db3";
            return Path.Combine(DatabaseDir(), filename);
        }

        private static string DatabaseDir() =>
            Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public void ShareLegacyDatabaseFile()
        {
        }

        public void ShareCurrentDatabaseFile()
        {
        }
    }
}
