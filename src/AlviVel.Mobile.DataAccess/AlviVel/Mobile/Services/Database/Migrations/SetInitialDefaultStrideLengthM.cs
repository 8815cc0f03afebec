/*
 * Fills DefaultStrideLengthM for every DogBreed row from its size range and logs how many rows
 * changed. There is no schema-version guard, so each call rewrites the column.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using SQLite;

namespace AlviVel.Mobile.Services.Database.Migrations
{
    public class SetInitialDefaultStrideLengthM
    {
        public static async Task<bool> PerformMigration(SQLiteAsyncConnection connection, AlviVel.Mobile.DataAccess.Database.IAlviVelDatabase database, ILogger logger)
        {
            var success = true;
            var updated = 0;

            logger.Log(LogEntry.Debug(database,"Migration started - 20180426_SetInitialDefaultStrideLengthM"));

            try
            {
                // The sum is cast to FLOAT before dividing so the result keeps its fraction: sizes
                // 50 and 55 give 105/100 = 1.05, where integer division would give 1.
                var query = "UPDATE DogBreed SET DefaultStrideLengthM = CAST((MinimumSizeCm+MaximumSizeCm) AS FLOAT)/100";
                updated = await connection.ExecuteAsync(query);
            }
            catch (Exception exception)
            {
                logger.Log(LogLevel.Error, database, exception);
                success = false;
            }

            var errorStatus = success ? "SUCCESS" : "FAILURE";
            logger.Log(LogEntry.Debug(database, $"Migration result {errorStatus} - {updated} rows changed"));

            logger.Log(LogEntry.Debug(database, "Migration completed - 20180426_SetInitialDefaultStrideLengthM"));
            return success;
        }
    }
}
