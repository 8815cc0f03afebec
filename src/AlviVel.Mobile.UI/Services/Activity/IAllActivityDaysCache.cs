/*
 * Declares a cache of all activity days keyed only by dog id, offering an async HasValue check
 * beside Get.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Common.Domain.Dog;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public interface IAllActivityDaysCache : IInvalidatableCache
    {
        /// <summary>
        /// Id&lt;Dog&gt; uses the aliased Common.Domain Dog, not any Dog in Mobile.Models.
        /// </summary>
        Task<bool> HasValue(
            Id<Dog> dogId);

        Task<Result<IEnumerable<ActivityDay>>> Get(
            Id<Dog> dogId);
    }
}
