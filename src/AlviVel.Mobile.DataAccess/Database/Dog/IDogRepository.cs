/*
 * Dog storage contract on top of the generic repository: reads that attach breed and monitor,
 * single and bulk writes, clearing a monitor link and fetching dogs flagged dirty.
 */
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.DataAccess.Database.Dog
{
	public interface IDogRepository : IBaseRepository<Models.Dog>
	{
		Task<List<Models.Dog>> GetDogs();
		Task<Models.Dog> GetDogForMonitor(Guid? monitorId);
		Task<Models.Dog> GetDogById(Guid dogId);
		Task<Models.Dog> InsertOrUpdateDog(Models.Dog dog);

		Task<List<Models.Dog>> InsertDogs(List<Models.Dog> dogs, bool deleteAllFirst);

		Task<List<Models.Dog>> InsertDogsAndMonitors(List<Models.Dog> dogs);

		Task RemoveMonitorIdFromExistingDog(Guid? monitorId);

		Task<List<Models.Dog>> GetDirtyDogs();
	}
}
