/*
 * Reads the older on-device SQLite database through one synchronous connection taken from the
 * provider, and returns legacy model objects. HasLegacyDatabase treats the database as present
 * only when the AppSetting table exists and its "schema" setting parses as an integer. Every query
 * runs under a static lock shared by all instances. The nested locking reached through
 * HasLegacyDatabase works because C# locks are re-entrant on the same thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Legacy;
using SQLite;

namespace AlviVel.Mobile.Services.Database
{
    public class AlviVelLegacyDatabase
    {
        /// <summary>
        /// Static, so all instances take turns on the legacy connection through one monitor.
        /// </summary>
        static readonly object Lock = new object();
        readonly SQLiteConnection _database;
        readonly ILogger _logger;
        /// <summary>
        /// GetSchemaVersion returns this when the schema setting is missing or is not an integer; a
        /// stored value of -1 is treated the same way.
        /// </summary>
        const int NO_LEGACY_SCHEMA = -1;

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
            var hasLegacyDb = false;
            try
            {
                var tableExists = TableExists<AppSetting>(_database);

                // The && short-circuits, so the schema setting is queried only once the AppSetting
                // table is known to exist; any exception is logged and the method returns false.
                if ((tableExists) && (ReportLegacySchema() != NO_LEGACY_SCHEMA))
                {
                    hasLegacyDb = true;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Unexpected error when checking for v1 database table")));
            }

            return hasLegacyDb;
        }

        public IList<AlviVel.Mobile.Models.Legacy.Dog> GetDogs()
        {
            lock (Lock)
            {
                // Rows flagged Deleted are left out, and the result is a materialised list.
                return _database.Table<AlviVel.Mobile.Models.Legacy.Dog>().Where(d => !d.Deleted).Select(i => i).ToList();
            }
        }

        public DogPhoto GetDogPhoto(string dogId)
        {
            lock (Lock)
            {
                // Returns null when the dog has no photo that is free of the Deleted flag.
                return _database.Table<DogPhoto>().FirstOrDefault(d => (d.DogId == dogId) && (!d.Deleted));
            }
        }

        public AppSetting GetSetting(string name)
        {
            lock (Lock)
            {
                return _database.Table<AppSetting>().Where(s => s.Name == name).FirstOrDefault();
            }
        }

        public CloudStatus GetCloudStatus()
        {
            lock (Lock)
            {
                return _database.Table<CloudStatus>().FirstOrDefault();
            }
        }

        public void SaveCloudStatus(CloudStatus cloudStatus)
        {
            lock (Lock)
            {
                // Clearing the table before the insert keeps it to one row, which GetCloudStatus
                // reads back with FirstOrDefault.
                _database.Table<CloudStatus>().Delete(x => true);
                _database.Insert(cloudStatus);
            }
        }

        public Models.Legacy.User GetOwner()
        {
            lock(Lock)
            {
                return _database.Table<Models.Legacy.User>().FirstOrDefault();
            }
        }

        public IList<AlviVel.Mobile.Models.Legacy.ActivityBlock> GetChangedActivityBlocks(DateTime sinceTime)
        {
            lock (Lock)
            {
                // The bound is inclusive: a block whose UpdateTime equals sinceTime is returned.
                return _database.Table<AlviVel.Mobile.Models.Legacy.ActivityBlock>().Where(d => d.UpdateTime >= sinceTime).Select(i => i).ToList();
            }
        }

        int ReportLegacySchema()
        {
            var schemaNumber = GetSchemaVersion();
            // The 0.0 custom format prints an integer schema of 3 as 3.0.
            _logger.Log(LogEntry.Info(this, LogData.Create(schemaNumber == NO_LEGACY_SCHEMA ? $"No database schema found in legacy database" : $"Legacy database schema version found: {schemaNumber:0.0}")));

            return schemaNumber;
        }

        int GetSchemaVersion()
        {
            var result = NO_LEGACY_SCHEMA;

            // A missing setting gives a null value, which int.Parse rejects, so the catch below
            // logs a warning and the result stays NO_LEGACY_SCHEMA.
            var val = GetSetting("schema")?.Value;

            try
            {
                result = int.Parse(val);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Warn(this, LogData.Create(ex, "Error parsing legacy database schema.")));
            }

            return result;
        }

        bool TableExists<T>(SQLiteConnection connection)
        {
            lock (Lock)
            {
                // Looks the table up in sqlite_master by the class name of T, so it finds only
                // tables named after their model class; ExecuteScalar gives null when no row
                // matches.
                return connection.CreateCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=?", typeof(T).Name)
                             .ExecuteScalar<string>() != null;
            }
        }
    }
}
