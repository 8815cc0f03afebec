/*
 * Day-level helpers: sorting days into a descending SortedSet, filling gaps in a month's days with
 * optional from and until dates that default to null, and merging source days with remote days.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Database;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tuple = System.Tuple;

namespace AlviVel.Mobile.Helpers
{
    public interface IActivityDayHelpers
    {
        Task<SortedSet<ActivityDay>> SortDateTimeDescending(IEnumerable<ActivityDay> activityDays);
        Task<IEnumerable<ActivityDay>> InsertMissingDaysAndSortDays(Dog dog, UtcTime since, ActivityMonth month, IEnumerable<ActivityDay> days);

        Task<IEnumerable<ActivityDay>> InsertMissingActivityDays(Dog dog, ActivityMonth month, IEnumerable<ActivityDay> activityDays, Date from = null, Date until = null);
        Task<IEnumerable<ActivityDay>> MergeActivityDays(IEnumerable<ActivityDay> sourceActivityDays, IEnumerable<ActivityDay> remoteActivityData);
    }
}
