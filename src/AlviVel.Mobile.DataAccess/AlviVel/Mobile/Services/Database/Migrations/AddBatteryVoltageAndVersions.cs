/*
 * Upgrades the local SQLite schema to version 4 inside one explicit transaction: it adds
 * BatteryVoltage and HardwareVersion columns to Monitor, then rebuilds Monitor from the Monitor
 * model so that FirmwareVersionString becomes FirmwareVersion. PerformMigration does nothing once
 * the application state reports version 4 or higher. It records version 4 only after a commit, so
 * a failed run is attempted again on the next call. RenameFirmwareVersionColumn relies on
 * GetColumnMap to pair each old column with its name in the rebuilt table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using SQLite;

namespace AlviVel.Mobile.Services.Database.Migrations
{
    public class AddBatteryVoltageAndVersions
    {
        public static async Task<bool> PerformMigration(SQLiteAsyncConnection connection, AlviVel.Mobile.DataAccess.Database.IAlviVelDatabase database,
            ILogger logger, int currentSchemaVersion, IApplicationState state)
        {
            if (state.SchemaVersion >= 4)
            {
                return true;
            }

            logger.Log(LogEntry.Debug(database, "Migration started - 20191022_AddBatteryVoltageToMonitorTable"));

            bool success;
            try
            {
                // The column additions and the table rebuild share this transaction, so a failure
                // in any step is undone by the rollback in the catch and Monitor keeps its old
                // shape.
                await connection.ExecuteAsync("BEGIN TRANSACTION;");

                // Added Fields
                await connection.ExecuteAsync("ALTER TABLE Monitor ADD COLUMN BatteryVoltage INT;");
                await connection.ExecuteAsync("ALTER TABLE Monitor ADD COLUMN HardwareVersion VARCHAR;");

                // Runs after the two ALTER statements, so the copied rows include BatteryVoltage
                // and HardwareVersion, and the rebuilt table needs those columns for the INSERT to
                // succeed.
                await RenameFirmwareVersionColumn(connection);

                await connection.ExecuteAsync("COMMIT;");
                
                success = true;
            }
            catch (System.Exception e)
            {
                success = false;
                logger.Log(LogLevel.Error, database, e);
                // A failed rollback is logged on its own, so the original exception is still
                // recorded and the method still returns false.
                try
                {
                    await connection.ExecuteAsync("ROLLBACK;");
                }
                catch (System.Exception rollbackException)
                {
                    logger.Log(LogLevel.Error, database, rollbackException);
                }
            }


            var errorStatus = success ? "SUCCESS" : "FAILURE";
            if (errorStatus == "SUCCESS")
            {
                logger.Log(LogLevel.Debug, "AddBatteryVoltageAndVersions",
                    LogData.Create("Migration failed"));
            }
            else
            {
                logger.Log(LogLevel.Error, "AddBatteryVoltageAndVersions", LogData.Create("Migration failed"));
            }

            logger.Log(LogEntry.Debug(database, $"Migration result {errorStatus}"));

            if (success)
            {
                state.SchemaVersion = 4;
            }

            return success;
        }

        private static async Task RenameFirmwareVersionColumn(SQLiteAsyncConnection connection)
        {
            var actualTableName = "Monitor";
            var tempTableName = "Monitor_temp";

            // The old table is moved aside first so CreateTableAsync can build a fresh Monitor
            // with the model's current columns; the rows are then copied across and the temporary
            // table is dropped.
            await connection.ExecuteAsync($"ALTER TABLE '{actualTableName}' RENAME TO '{tempTableName}';");

            await connection.CreateTableAsync<AlviVel.Mobile.Models.Monitor>();
            var columnNameMap = await GetColumnMap(connection, tempTableName);

            // Example: temp columns Id, FirmwareVersionString and BatteryVoltage give INSERT INTO
            // Monitor(Id,FirmwareVersion,BatteryVoltage) SELECT
            // Id,FirmwareVersionString,BatteryVoltage FROM Monitor_temp.
            var insertionCopyScript =
                $"INSERT INTO {actualTableName}({string.Join(",", columnNameMap.Select(x => x.newColumnName))}) SELECT {string.Join(",", columnNameMap.Select(x => x.originalColumnName))} FROM {tempTableName}";
            await connection.ExecuteAsync(insertionCopyScript);
            await connection.ExecuteAsync($"DROP TABLE '{tempTableName}'");
        }

        private static async Task<List<(string originalColumnName, string newColumnName)>> GetColumnMap(
            SQLiteAsyncConnection connection, string tempTableName)
        {
            var columnNameMapCollection = new List<(string originalColumnName, string newColumnName)>();
            var tableInfoList =
                await connection.GetTableInfoAsync(tempTableName);
            foreach (var originalColumnInfo in tableInfoList)
            {
                var newName = originalColumnInfo.Name;
                // Only this column is renamed; every other column keeps its name, so each one must
                // also exist in the rebuilt Monitor table.
                if (originalColumnInfo.Name == "FirmwareVersionString")
                {
                    newName = "FirmwareVersion";
                }

                columnNameMapCollection.Add((originalColumnInfo.Name, newName));
            }

            return columnNameMapCollection;
        }
    }
}
