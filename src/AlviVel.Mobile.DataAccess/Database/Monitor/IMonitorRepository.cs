/*
 * Monitor storage contract adding table creation, lookups by id or IEEE address, and single or
 * bulk writes.
 */
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.DataAccess.Database.Monitor
{
	public interface IMonitorRepository : IBaseRepository<Models.Monitor>
	{
		Task CreateTableIfNotExist();
		Task<Models.Monitor> GetMonitorById(Guid? monitorId);
		Task<Models.Monitor> GetMonitorByIeee(string ieeeAddress);
		Task<Models.Monitor> InsertOrUpdateMonitor(Models.Monitor monitor);
		Task<List<Models.Monitor>> InsertMonitors(List<Models.Monitor> monitors, bool deleteAllFirst);
	}
}
