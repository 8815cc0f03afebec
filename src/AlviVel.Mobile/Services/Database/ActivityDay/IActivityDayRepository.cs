/*
 * Repository for activity days. It adds table creation, insert-or-update of a list, and per-dog
 * lookups either for all days or for days between a start Date and an end Date.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Database.ActivityDay
{
    public interface IActivityDayRepository : IBaseRepository<Models.ActivityDay>
    {
        Task CreateTableIfNotExist();

        Task<List<Models.ActivityDay>> InsertOrUpdateActivityDays(List<Models.ActivityDay> activityDays);

        Task<List<Models.ActivityDay>> FindActivityDaysForDog(Guid dogId, Date startDate, Date endDate);

        Task<List<Models.ActivityDay>> FindActivityDaysForDog(Guid dogId);

    }
}
