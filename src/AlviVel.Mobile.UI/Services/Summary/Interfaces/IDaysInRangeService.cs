/*
 * Declares how to fetch a dog's activity days that pass a given data filter. The days come back
 * wrapped in a Result, so callers check for success before using them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Filters;
using Dog = AlviVel.Common.Domain.Dog;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;

namespace AlviVel.Mobile.UI.Services.Summary.Interfaces
{
    public interface IDaysInRangeService
    {
        /// <summary>
        /// Gets the activity days that pass the filter.
        /// </summary>
        Task<Result<IEnumerable<ActivityDay>>> Get(
            Dog dog,
            DataFilter dataFilter);
    }
}
