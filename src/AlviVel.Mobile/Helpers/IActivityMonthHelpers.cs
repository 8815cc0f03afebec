/*
 * Month-level helpers: updating goals met when two days together exceed the goals, and inserting a
 * dog's missing months with optional from and until bounds.
 */
using AlviVel.Mobile.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tuple = System.Tuple;

namespace AlviVel.Mobile.Helpers
{
    public interface IActivityMonthHelpers
    {
        ActivityMonth IncreamentGoalsMetIfCombinedActivenessExceedsGoals(ActivityMonth month, ActivityDay first, ActivityDay second);
        Task<IEnumerable<ActivityMonth>> InsertMissingActivityMonths(Dog dog, IEnumerable<ActivityMonth> activityMonths, AlviVel.Common.Time.Date from = null, AlviVel.Common.Time.Date until = null);
        
    }
}
