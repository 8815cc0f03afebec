/*
 * Adds a ServerTimestamp column to the StepBlock table, with its SQL type taken from
 * SqliteTypeMapper for DateTime, and records schema version 3 in application state on success.
 * When the state already holds version 3 or higher, it does nothing and reports success.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.State;
using SQLite;

namespace AlviVel.Mobile.Services.Database.Migrations
{
    public class AddServerTimestampStepBlock
    {
        public static async Task<bool> PerformMigration(SQLiteAsyncConnection connection, AlviVel.Mobile.DataAccess.Database.IAlviVelDatabase database, ILogger logger, int currentSchemaVersion, IApplicationState state)
        {
            if (state.SchemaVersion >= 3)
            {
                return true;
            }

            var success = true;
            var updated = 0;

            logger.Log(LogEntry.Debug(database, "Migration started - 20190328_AddServerTimestampToStepBlocksTable"));

            try
            {
                var query = $"ALTER TABLE StepBlock ADD COLUMN ServerTimestamp {AlviVel.Mobile.DataAccess.Database.SqliteTypeMapper.SqlType(typeof(DateTime))}";
                updated = await connection.ExecuteAsync(query);
            }
            catch (Exception exception)
            {
                // If the column already exists, the version is still recorded as 3, so later calls
                // skip the migration, although this call logs the error and returns false.
                if (exception.Message.Contains("duplicate column name: ServerTimestamp"))
                {
                    state.SchemaVersion = 3;
                }
           
                logger.Log(LogLevel.Error, database, exception);

                success = false;
            }

            var errorStatus = success ? "SUCCESS" : "FAILURE";
            logger.Log(LogEntry.Debug(database, $"Migration result {errorStatus} - {updated} rows changed"));

            logger.Log(LogEntry.Debug(database, "Migration completed - 20190328_AddServerTimestampToStepBlocksTable"));

            if (success)
            {
                state.SchemaVersion = 3;
            }

            return success;
        }
    }
}
