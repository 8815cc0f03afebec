/*
 * Repository for activity blocks. It extends the generic base repository with table creation,
 * lookups per dog, bulk inserts, and deletes either for all blocks or for part of a dog's data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Database.ActivityBlock
{
    public interface IActivityBlockRepository : IBaseRepository<Models.ActivityBlock>
    {
        Task CreateTableIfNotExist();

        Task<List<Models.ActivityBlock>> FindActivityBlocksForDog(Guid dogId);

        Task<List<Models.ActivityBlock>> FindActivityBlocksForDog(Models.Dog dog, Date date);

        Task<List<Models.ActivityBlock>> InsertActivityBlocks(List<Models.ActivityBlock> activityBlocks);

        Task<List<Models.ActivityBlock>> FindLocalActivityBlocks(UtcTime minDateTime);

        /// <summary>
        /// Takes DataPoint rows and a dog id, and returns ActivityBlock rows.
        /// </summary>
        Task<List<Models.ActivityBlock>> InsertDataSeriesAsActivityBlocks(List<Models.DataPoint> dataSeries, Guid dogId);

        /// <summary>
        /// Takes the same DataPoint list and dog id as the insert above, so one series can drive
        /// both calls.
        /// </summary>
        Task DeleteFromEarliestDataTime(List<Models.DataPoint> dataSeries, Guid dogId);

        Task DeleteActivityBlocks();
    }
}
