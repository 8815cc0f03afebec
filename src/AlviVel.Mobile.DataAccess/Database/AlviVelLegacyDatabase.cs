/*
 * Reads an older, synchronous SQLite database so that the app can detect it and copy out its dogs,
 * dog photos, settings and owner. HasLegacyDatabase reports true only when an AppSetting table
 * exists and its "schema" setting parses as an integer. A single static lock serialises opening
 * the database and every query that takes it, across all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Models.Legacy;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database
{
    public class AlviVelLegacyDatabase
    {
        private readonly SQLiteConnection _database;

        private static readonly object Lock = new object();

        /// <summary>
        /// Sentinel schema value, meaning "no usable schema"; it is returned whenever the "schema"
        /// setting is missing or does not parse.
        /// </summary>
        private const int NO_LEGACY_SCHEMA = -1;

        private readonly ILogger _logger;

        public AlviVelLegacyDatabase(ILogger logger, ISQLiteProvider provider)
        {
            _logger = logger;
            lock (Lock)
            {
                _database = provider.LegacyDatabase();
            }
        }

        public bool HasLegacyDatabase()
        {
            var foundLegacyDb = false;

            // Any exception while probing is logged and treated as "no legacy database", so this
            // method never throws.
            try
            {
                // check that the table 'AppSetting' exists
                if (TableExists<AppSetting>(_database))
                {
                    if (ReportLegacySchema() != NO_LEGACY_SCHEMA)
                    {
                        foundLegacyDb = true;
                    }
                }

            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Unexpected error when checking for v1 database table")));
            }

            return foundLegacyDb;
        }

        public IList<Models.Legacy.Dog> GetDogs()
        {
            lock (Lock)
            {
                // Rows flagged Deleted are left out.
                return _database
                    .Table<Models.Legacy.Dog>()
                    .Where(d => !d.Deleted)
                    .Select(i => i)
                    .ToList();
            }
        }


        public DogPhoto GetDogPhoto(string dogId)
        {
            lock (Lock)
            {
                // Returns null when the dog has no photo that is not flagged Deleted.
                return _database
                    .Table<DogPhoto>()
                    .FirstOrDefault(d=>d.DogId == dogId && !d.Deleted);
            }
        }

        public AppSetting GetSetting(string name)
        {
            lock (Lock)
            {
                return _database
                    .Table<AppSetting>()
                    .Where(s => s.Name == name)
                    .FirstOrDefault();
            }
        }

        public Models.Legacy.User GetOwner()
        {
            lock (Lock)
            {
                return _database
                    .Table<Models.Legacy.User>()
                    .FirstOrDefault();
            }
        }

        private int ReportLegacySchema()
        {
            var schema = GetSchemaVersion();

            // The 0.0 format prints an integer with one decimal, so schema 3 is logged as "3.0".
            _logger.Log(LogEntry.Info(this, LogData.Create(schema == NO_LEGACY_SCHEMA ? "No database schema found in legacy database" : $"Legacy database schema version found: {schema:0.0}")));
            return schema;
        }

        private int GetSchemaVersion()
        {
            var schemaVersion = NO_LEGACY_SCHEMA;

            // A missing setting makes value null, so int.Parse throws. That exception, like one
            // for non-numeric text, is caught below and leaves the result at -1.
            var value = GetSetting("schema")?.Value;
            try
            {
               schemaVersion = int.Parse(value);
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Warn(this, LogData.Create(e, "Error parsing legacy database schema.")));
            }
            return schemaVersion;
        }

        private bool TableExists<T>(SQLiteConnection connection)
        {
            lock (Lock)
            {
                // The table is looked up by the CLR type's name, for example "AppSetting", and
                // ExecuteScalar yields null when sqlite_master has no matching row.
                var cmd = connection.CreateCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=?", typeof (T).Name);
                return cmd.ExecuteScalar<string>() != null;
            }
        }
    }
}
