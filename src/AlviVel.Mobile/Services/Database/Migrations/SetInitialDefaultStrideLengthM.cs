/*
 * Fills DefaultStrideLengthM on every DogBreed row from the breed's size range, logs the start,
 * outcome and end, and returns false if the update throws.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using SQLite;

namespace AlviVel.Mobile.Services.Database.Migrations
{
    public class SetInitialDefaultStrideLengthM
    {
        public static async Task<bool> PerformMigration(SQLiteAsyncConnection connection, IAlviVelDatabase database, ILogger logger)
        {
            var success = true;
            var updated = 0;
            logger.Log(LogEntry.Debug(database, "Migration started - 20180426_SetInitialDefaultStrideLengthM"));
            try
            {
                // Casting the sum before dividing avoids integer division: MinimumSizeCm 45 and
                // MaximumSizeCm 60 give 105/100 = 1.05, not 1. There is no row filter, so existing
                // values are overwritten.
                var sql = @"UPDATE DogBreed SET DefaultStrideLengthM = CAST((MinimumSizeCm+MaximumSizeCm) AS FLOAT)/100";
                updated = await connection.ExecuteAsync(sql);
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, database, e);
                success = false;
            }

            var resultMsg = success ? "SUCCESS" : "FAILURE";
            logger.Log(LogEntry.Debug(database, $"Migration result {resultMsg} - {updated} rows changed"));

            logger.Log(LogEntry.Debug(database, "Migration completed - 20180426_SetInitialDefaultStrideLengthM"));

            return success;
        }
    }
}
