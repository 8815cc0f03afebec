/*
 * Stores monitor records in a SQLite table whose schema is built from a hand-written column list
 * rather than from the model. CreateTableIfNotExist needs to have run before the other methods so
 * that the Monitor table exists. Lookups validate their key and read through the base Get. The
 * write methods take the base class Semaphore and release it in a finally block, so a thrown
 * lookup or insert still frees it. InsertOrUpdateMonitor reads the stored row to choose between
 * insert and update, and it keeps the stored Epoch on update.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database.Monitor
{
    public class MonitorRepository : BaseRepository<AlviVel.Mobile.Models.Monitor>, IMonitorRepository
    {
        private readonly ILogger _logger;
        private readonly ITimeNow _timeNow;

        public MonitorRepository(ILogger logger, SQLiteAsyncConnection connection, ITimeNow timeNow) : base(connection)
        {
            _logger = logger;
            _timeNow = timeNow;
        }
        
        public async Task CreateTableIfNotExist()
        {
            // SqliteTypeMapper supplies the column type text for each kind of field; Id is the
            // only mapping built with true as its second argument.
            var nullableDateTimeSqlFieldMapping = SqliteTypeMapper.SqlType(typeof(DateTime), false, 0,
                                                      true);
            var notNullGuidSqlFieldMapping = SqliteTypeMapper.SqlType(typeof(Guid), true, 0,
                                                 true);
            var nullableIntSqlFieldMapping = SqliteTypeMapper.SqlType(typeof(int), false, 0,
                                                 true);
            var nullableStringSqlFieldMapping = SqliteTypeMapper.SqlType(typeof(string), false, 0,
                                                    true);

            //match up the fields with the type of SQLITE field
            var tableFields = new Dictionary<string, string>
            {
                { "ConnectionKey", nullableStringSqlFieldMapping },
                { "Epoch", nullableDateTimeSqlFieldMapping },
                { "IeeeAddress", nullableStringSqlFieldMapping },
                { "ModelVersion", nullableIntSqlFieldMapping },
                { "IotHubSymmetricKey", nullableStringSqlFieldMapping },
                { "Id", notNullGuidSqlFieldMapping },
                { "CreatedAt", nullableDateTimeSqlFieldMapping },
                { "LastModified", nullableDateTimeSqlFieldMapping },
                { "ServerModified", nullableDateTimeSqlFieldMapping },
                { "BatteryVoltage", nullableIntSqlFieldMapping },
                { "HardwareVersion", nullableStringSqlFieldMapping },
                { "FirmwareVersion", nullableStringSqlFieldMapping }
            };

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // The statement takes the form CREATE TABLE IF NOT EXISTS Monitor (ConnectionKey
            // <type>, Epoch <type>, ..., PRIMARY KEY (Id)), with columns in the order the
            // dictionary enumerates its keys. An existing Monitor table is left as it is, so a
            // column added to the dictionary never reaches a table that already exists.
            stringBuilder.Append("CREATE TABLE IF NOT EXISTS Monitor (");
            int fieldCount = 0;
            foreach (var field in tableFields.Keys)
            {
                var sqlKind = tableFields[field];
                // The separator goes before every field except the first, and the primary key
                // clause below adds its own leading comma.
                if (fieldCount > 0)
                    stringBuilder.Append(", ");

                stringBuilder.Append($"{field} {sqlKind}");
                fieldCount++;
            }
            

            stringBuilder.Append($", PRIMARY KEY (Id))");
            var sqlQuery = stringBuilder.ToString();

            await Connection.ExecuteAsync(sqlQuery);
        }
        
        public Task<AlviVel.Mobile.Models.Monitor> GetMonitorById(Guid? monitorId)
        {
            // The method is not async, so this ArgumentException is thrown at the call itself
            // rather than stored in the returned task.
            if (monitorId == null || monitorId == Guid.Empty)
                throw new ArgumentException("monitorid cannot be null or empty when calling GetMonitorById");

            return Get(monitorId.Value);
        }

        public Task<AlviVel.Mobile.Models.Monitor> GetMonitorByIeee(string ieeeAddress)
        {
            if (string.IsNullOrEmpty(ieeeAddress))
                throw new ArgumentException("ieeeAddress cannot be null or empty when calling GetMonitorByIeeeAddress");

            return Get(f => f.IeeeAddress == ieeeAddress);
        }
        
        public async Task<AlviVel.Mobile.Models.Monitor> InsertOrUpdateMonitor(AlviVel.Mobile.Models.Monitor monitor)
        {
            try
            {
                await Semaphore.WaitAsync();
                _logger.Log(LogEntry.Debug(this, $"Insert or update Monitor with Id {monitor.Id}"));
                // Runs while the semaphore is held; GetMonitorById does not take it, so no second
                // wait happens here. An empty Id throws from this call, and the finally block
                // still releases the semaphore.
                var found = await GetMonitorById(monitor.Id);
                if (found == null)
                {
                    // The timestamps are set only when both are null, and then both get the same
                    // UtcNow value; a monitor with just one of them set is inserted with the other
                    // still null.
                    _logger.Log(LogEntry.Debug(this, $"Monitor {monitor.Id} not found in DB"));

                    //if both fields are null then init them
                    if (monitor.CreatedAt == null && monitor.LastModified == null)
                        monitor.LastModified = monitor.CreatedAt = _timeNow.UtcNow;

                    _logger.Log(LogEntry.Debug(this, $"Inserting monitor {monitor.Id} into DB"));
                    await Insert(monitor);
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, $"Monitor {monitor.Id} exists in DB"));
                    _logger.Log(LogEntry.Debug(this, $"Updating monitor {monitor.Id} in DB"));
                    
                    //not everyone knows the epoch so we need to keep it since it may be null when coming from the server 
                    monitor.Epoch = found.Epoch;
                    // The Epoch copy overwrites any value the incoming monitor carries, not only a
                    // null one, and the caller's own object is changed, since that same instance
                    // is returned.
                    await Update(monitor);
                }

                _logger.Log(LogEntry.Debug(this, $"Monitor {monitor.Id} inserted or updated."));
            }
            finally
            {
                Semaphore.Release();
            }

            return monitor;
        }

        /// <summary>
        /// Deletes the stored monitors first only when deleteAllFirst is true; the list is written
        /// either way.
        /// </summary>
        public async Task<List<AlviVel.Mobile.Models.Monitor>> InsertMonitors(List<AlviVel.Mobile.Models.Monitor> monitors, bool deleteAllFirst)
        {
            try
            {
                // The delete and the insert run as separate statements, not in one shared
                // transaction, so the delete is already committed when the insert starts.
                await Semaphore.WaitAsync();
                _logger.Log(LogEntry.Debug(this, $"Inserting list of {monitors?.Count} Monitors to local database"));
            
                bool deleteSuccess = false;
                if (deleteAllFirst)
                {
                    _logger.Log(LogEntry.Debug(this, $"Deleting all Monitors from local database"));
                    var deleteQuery = "DELETE FROM Monitor";
                    var deleted = await Connection.ExecuteAsync(deleteQuery);
                    _logger.Log(LogEntry.Debug(this, $"Deleting {deleted} Monitors from local database"));
                    // deleteSuccess becomes true only after ExecuteAsync returns; if it throws,
                    // control goes to the finally block and nothing is inserted.
                    deleteSuccess = true;
                }

                if (deleteSuccess || !deleteAllFirst)
                {
                    _logger.Log(LogEntry.Debug(this, $"Inserting list of {monitors?.Count} Monitors into local database"));
                    // The second argument has sqlite-net wrap the inserts in their own
                    // transaction, so an exception partway through adds none of the list's rows.
                    var inserted = await Connection.InsertAllAsync(monitors, true);
                    _logger.Log(LogEntry.Debug(this, $"Inserted {inserted} Monitors into local database"));
                }

                // Logged whenever no exception was thrown.
                _logger.Log(LogEntry.Debug(this, $"SUCCESS inserting list of {monitors?.Count} Monitors to local database"));
            }
            finally
            {
                Semaphore.Release();
            }

            // The same list instance is returned, not a reloaded copy from the database.
            return monitors;
        }
    }
}
