/*
 * Combines and tidies a dog's activity history: it merges source data with remote data, merges
 * sync months and days into local data, and sorts, each step yielding a DogsActivityHistory. It
 * also turns raw data points into activity blocks and removes duplicates between two block sets.
 */
using AlviVel.Mobile.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tuple = System.Tuple;

namespace AlviVel.Mobile.Helpers
{
    public interface IActivityDataHelper
    {
        Task<DogsActivityHistory> MergeSourceAndRemoteActivityData(Dog dog, IEnumerable<ActivityMonthAndDays> sourceActivityData, IEnumerable<ActivityMonthAndDays> remoteActivityData);

        Task<DogsActivityHistory> MergeSyncDataToLocalData(Dog dog, IEnumerable<ActivityMonth> syncMonths, IEnumerable<ActivityDay> syncDays, IEnumerable<ActivityMonthAndDays> localActivityMonthsAndDays);

        /// <summary>
        /// Days are obtained through the supplied callback for a from and until Date, so the caller
        /// chooses where they come from.
        /// </summary>
        Task<IEnumerable<ActivityMonthAndDays>> InsertActivityDays(Dog dog, IEnumerable<ActivityMonth> months, System.Func<AlviVel.Common.Time.Date, AlviVel.Common.Time.Date, Task<List<ActivityDay>>> getActivityDays);

        Task<DogsActivityHistory> SortActivityData(Dog dog, DogsActivityHistory dogsActivityHistory);


        IEnumerable<ActivityBlock> ConvertListOfDatapointsToDistinctActivityBlocks(IEnumerable<DataPoint> dataSeries, System.Guid dogId, bool fetchedByLocalDevice = true);

        IEnumerable<ActivityBlock> DistinctActivityBlocks(IEnumerable<ActivityBlock> first, IEnumerable<ActivityBlock> second);
    }
}
