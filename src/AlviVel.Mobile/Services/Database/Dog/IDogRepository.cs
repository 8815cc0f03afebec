/*
 * Repository for dogs. It supports lookups by id or by nullable monitor id, an insert-or-update of
 * one dog, bulk inserts with an optional delete-all-first, inserting dogs along with their
 * monitors, clearing a monitor id from a dog, and a query for dirty dogs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Database.Dog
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
