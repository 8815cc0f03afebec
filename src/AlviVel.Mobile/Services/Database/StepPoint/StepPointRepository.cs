/*
 * Stores and removes StepPoint series keyed by monitor id on top of BaseRepository, using its
 * Connection and Semaphore. The write methods take the semaphore before they touch the connection
 * and release it in finally. As a result, writes through it run one at a time, and an exception
 * still frees the semaphore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Models;
using SQLite;

namespace AlviVel.Mobile.Services.Database.StepPoint
{
    public class StepPointRepository : BaseRepository<AlviVel.Mobile.Models.StepPoint>, IStepPointRepository
    {
        readonly ILogger _logger;
        public StepPointRepository(ILogger logger, SQLiteAsyncConnection connection) : base(connection)
        {
            _logger = logger;
        }

        public async Task<List<AlviVel.Mobile.Models.StepPoint>> GetStepSeriesOrderedByStamp(Guid monitorId)
        {
            // Passes a MonitorId filter and Stamp as the ordering key to the base query.
            return await Get(p => p.MonitorId == monitorId, order => order.Stamp);
        }

        public async Task<List<AlviVel.Mobile.Models.StepPoint>> InsertStepSeries(List<AlviVel.Mobile.Models.StepPoint> stepSeries)
        {
            try
            {
                await Semaphore.WaitAsync();

                // The true argument runs the whole batch in one transaction; the same list
                // instance is returned.
                await Connection.InsertAllAsync(stepSeries, true);
                _logger.Log(LogEntry.Debug(this, $"Data series inserted ({stepSeries.Count})"));
            }
            finally
            {
                Semaphore.Release();
            }

            return stepSeries;
        }

        public async Task DeleteStepSeries(Guid monitorId)
        {
			try
            {
				await Semaphore.WaitAsync();

                _logger.Log(LogEntry.Debug(this, $"Deleting all data points for Monitor Id {monitorId} from local database"));

                // The table name comes from the model class name, and the id is bound as its
                // ToString text, so rows match only if MonitorId is stored in that 36-character
                // form.
                var sql = $"DELETE FROM {nameof(AlviVel.Mobile.Models.StepPoint)} WHERE MonitorId = ?";
                var rows = await Connection.ExecuteAsync(sql, monitorId.ToString());

                _logger.Log(LogEntry.Debug(this, $"Deleted {rows} data points from local database"));
            }
            finally
            {
                Semaphore.Release();
            }
        }
    }
}
