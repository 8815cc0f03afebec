/*
 * Repository for activity months. It adds table creation, a bulk insert-or-update that returns the
 * list, and a lookup of all months for one dog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Database.ActivityMonth
{
    public interface IActivityMonthRepository : IBaseRepository<Models.ActivityMonth>
    {
        Task CreateTableIfNotExist();

        Task<List<Models.ActivityMonth>> InsertOrUpdateActivityMonths(List<Models.ActivityMonth> activityMonths);

        Task<List<Models.ActivityMonth>> FindActivityMonthsForDog(Guid dogId);
    }
}
