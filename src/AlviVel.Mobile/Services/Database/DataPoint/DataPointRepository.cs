/*
 * Keeps time-stamped data points for each monitor: it reads a monitor's series in Stamp order,
 * appends a batch, or deletes a monitor's whole series. The two write methods hold the base
 * repository's Semaphore while they run and release it in finally.
 */
namespace AlviVel.Mobile.Services.Database.DataPoint
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using AlviVel.Common.Logging;

    using SQLite;

    public class DataPointRepository : BaseRepository<Models.DataPoint>, IDataPointRepository
    {
        private readonly ILogger _logger;

        public DataPointRepository(ILogger logger, SQLiteAsyncConnection connection)
            : base(connection)
        {
            _logger = logger;
        }

        public async Task<List<Models.DataPoint>> GetDataSeriesOrderedByStamp(Guid monitorId)
        {
            return await Get(p => p.MonitorId == monitorId, order => order.Stamp).ConfigureAwait(false);
        }

        public async Task<List<Models.DataPoint>> InsertDataSeries(List<Models.DataPoint> dataSeries)
        {
            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                // The true argument makes sqlite-net wrap the whole batch in one transaction, so
                // the series is stored all or nothing.
                await Connection.InsertAllAsync(dataSeries, true).ConfigureAwait(false);

                _logger.Log(LogEntry.Debug(this, $@"Data series inserted ({dataSeries.Count})"));
            }
            finally
            {
                Semaphore.Release();
            }

            return dataSeries;
        }

        public async Task DeleteDataSeries(Guid monitorId)
        {
            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                _logger.Log(LogEntry.Debug(this, $"Deleting all data points for Monitor Id {monitorId} from local database"));
                // The table name comes from the model type name, and the monitor id is bound as a
                // parameter. ExecuteAsync returns the number of rows removed, which is logged.
                var sqlQuery = $"DELETE FROM {nameof(Models.DataPoint)} WHERE MonitorId = ?";
                var deleteResult = await Connection.ExecuteAsync(sqlQuery, monitorId).ConfigureAwait(false);
                _logger.Log(LogEntry.Debug(this, $"Deleted {deleteResult} data points from local database"));
            }
            finally
            {
                Semaphore.Release();
            }
        }
    }
}
