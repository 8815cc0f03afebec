/*
 * Keeps monitor records in a local SQLite table, using the base repository's Get, Insert, Update
 * and shared Connection. The two write methods wait on the base class Semaphore before touching
 * the table and release it in a finally block, so writes through this repository take turns on
 * that semaphore. InsertOrUpdateMonitor looks up the stored row by Id to choose between insert and
 * update. InsertMonitors can clear the table with raw SQL before a bulk insert. Both return the
 * object they were given, with any changes made along the way.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using SQLite;

namespace AlviVel.Mobile.Services.Database.Monitor
{
    public class MonitorRepository : BaseRepository<AlviVel.Mobile.Models.Monitor>, IMonitorRepository
    {
        readonly ILogger _logger;
        readonly ITimeNow _timeNow;

        public MonitorRepository(ILogger logger, SQLiteAsyncConnection connection, ITimeNow timeNow)
            : base(connection)
        {
            _logger = logger;
            _timeNow = timeNow;
        }

        /// <summary>
        /// Throws on null or Guid.Empty instead of returning null.
        /// </summary>
        public Task<AlviVel.Mobile.Models.Monitor> GetMonitorById(Guid? monitorId)
        {
            // A nullable Guid is checked against both null and Guid.Empty, so a monitor that has
            // never been assigned an Id is rejected here rather than queried.
            if (monitorId == null || monitorId == Guid.Empty)
            {
                throw new ArgumentException("monitorid cannot be null or empty when calling GetMonitorById");
            }

            // The lookup goes through the base repository by primary key; the caller in this class
            // treats a null result as not stored.
            return Get(monitorId.Value);
        }

        public Task<AlviVel.Mobile.Models.Monitor> GetMonitorByIeee(string ieeeAddress)
        {
            if (string.IsNullOrEmpty(ieeeAddress))
            {
                throw new ArgumentException($"ieeeAddress cannot be null or empty when calling GetMonitorByIeeeAddress");
            }

            // Matches the stored IeeeAddress exactly against the given string.
            return Get(f => f.IeeeAddress == ieeeAddress);
        }

        public async Task<AlviVel.Mobile.Models.Monitor> InsertOrUpdateMonitor(AlviVel.Mobile.Models.Monitor monitor)
        {
            try
            {
                // The semaphore is held across the lookup and the write, so another write through
                // this semaphore cannot slip in between them.
                await Semaphore.WaitAsync();

                _logger.Log(LogEntry.Debug(this, $"Insert or update Monitor with Id {monitor.Id}"));

                // A new monitor with an empty Id throws here before any insert.
                var foundMonitor = await GetMonitorById(monitor.Id);
                // A null result means no row has this Id, so the monitor is inserted as new rather
                // than updated.
                if (foundMonitor == null)
                {
                    _logger.Log(LogEntry.Debug(this, $"Monitor {monitor.Id} not found in DB"));

                    // Timestamps are set only when both are null, so a partly stamped monitor is
                    // kept as given.
                    if (monitor.CreatedAt == null && monitor.LastModified == null)
                    {
                        // Both fields get the same instant, so a new monitor starts with CreatedAt
                        // equal to LastModified, for example both set to the current UtcNow.
                        monitor.LastModified = monitor.CreatedAt = _timeNow.UtcNow;
                    }

                    _logger.Log(LogEntry.Debug(this, $"Inserting monitor {monitor.Id} into DB"));
                    await Insert(monitor);
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, $"Monitor {monitor.Id} exists in DB"));
                    _logger.Log(LogEntry.Debug(this, $"Updating monitor {monitor.Id} in DB"));
                    // Epoch always keeps the stored value, so a caller cannot change it through
                    // this method.
                    monitor.Epoch = foundMonitor.Epoch;
                    await Update(monitor);
                }
                _logger.Log(LogEntry.Debug(this, $"Monitor {monitor.Id} inserted or updated."));
            }
            finally
            {
                Semaphore.Release();
            }

            // The same instance is returned, including any timestamps or Epoch set above.
            return monitor;
        }

        public async Task<List<AlviVel.Mobile.Models.Monitor>> InsertMonitors(List<AlviVel.Mobile.Models.Monitor> monitors, bool deleteAllFirst)
        {
            try
            {
                await Semaphore.WaitAsync();

                // Count is read with ?. so the log line does not fail on a null list.
                _logger.Log(LogEntry.Debug(this, $"Inserting list of {monitors?.Count} Monitors to local database"));

                var didDelete = false;
                // Existing rows are deleted first only when deleteAllFirst is set; the list is
                // inserted either way.
                if (deleteAllFirst)
                {
                    _logger.Log(LogEntry.Debug(this, "Deleting all Monitors from local database"));

                    var sql = "DELETE FROM Monitor";
                    // ExecuteAsync returns the number of rows the DELETE affected, which is logged
                    // next.
                    var rows = await Connection.ExecuteAsync(sql);

                    _logger.Log(LogEntry.Debug(this, $"Deleting {rows} Monitors from local database"));

                    didDelete = true;
                }

                if (didDelete || !deleteAllFirst)
                {
                    _logger.Log(LogEntry.Debug(this, $"Inserting list of {monitors?.Count} Monitors into local database"));

                    // The delete above runs outside this transaction, so a failed insert can leave
                    // the table empty.
                    var rows = await Connection.InsertAllAsync(monitors, runInTransaction: true);

                    // The count reported is the one InsertAllAsync returned.
                    _logger.Log(LogEntry.Debug(this, $"Inserted {rows} Monitors into local database"));
                }

                _logger.Log(LogEntry.Debug(this, $"SUCCESS inserting list of {monitors?.Count} Monitors to local database"));
            }
            finally
            {
                Semaphore.Release();
            }

            // The list passed in is returned as the result.
            return monitors;
        }
    }
}
