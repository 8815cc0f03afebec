/*
 * Repository for monitors: lookup by nullable id or by IEEE address string, an insert-or-update
 * that returns the stored monitor, and a bulk insert with an optional delete-all-first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Database.Monitor
{
    public interface IMonitorRepository : IBaseRepository<Models.Monitor>
    {
        Task<Models.Monitor> GetMonitorById(Guid? monitorId);

        Task<Models.Monitor> GetMonitorByIeee(string ieeeAddress);

        Task<Models.Monitor> InsertOrUpdateMonitor(Models.Monitor monitor);

        Task<List<Models.Monitor>> InsertMonitors(List<Models.Monitor> monitors, bool deleteAllFirst);
    }
}
