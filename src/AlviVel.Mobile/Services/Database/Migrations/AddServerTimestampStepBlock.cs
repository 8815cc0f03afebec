/*
 * Adds a ServerTimestamp column to the StepBlock table and records schema version 3 in application
 * state once the step has succeeded or is not needed. A schema version of 3 or more returns true
 * at once. Version 0 skips the SQL, as the comment below records, but still sets version 3.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Services.State;
using SQLite;

namespace AlviVel.Mobile.Services.Database.Migrations
{
    public class AddServerTimestampStepBlock
    {
        public static async Task<bool> PerformMigration(SQLiteAsyncConnection connection,
            IAlviVelDatabase database,
            ILogger logger,
            int currentSchemaVersion,
            IApplicationState state)
        {
            if (state.SchemaVersion >= 3)
            {
                return true;
            }

            var success = true;
            if (state.SchemaVersion == 0)
            {
                // this is done in code so is "free"
            }
            else
            {
                var updated = 0;
                logger.Log(LogEntry.Debug(database, "Migration started - 20190328_AddServerTimestampToStepBlocksTable"));

                try
                {
                    // With a DateTime type and storeDateTimeAsTicks true, the mapper returns
                    // "bigint", so the column holds ticks.
                    var sql = "ALTER TABLE StepBlock ADD COLUMN ServerTimestamp " + SqliteTypeMapper.SqlType(typeof(DateTime), false, 0, true);
                    updated = await connection.ExecuteAsync(sql);
                }
                catch (Exception e)
                {
                    logger.Log(LogLevel.Error, database, e);
                    success = false;
                }

                var resultMsg = success ? "SUCCESS" : "FAILURE";
                logger.Log(LogEntry.Debug(database, $"Migration result {resultMsg} - {updated} rows changed"));

                logger.Log(LogEntry.Debug(database, "Migration completed - 20190328_AddServerTimestampToStepBlocksTable"));
            }

            // On failure the version stays as it was, so a later run attempts the ALTER again.
            if (success) state.SchemaVersion = 3;

            return success;
        }
    }
}
