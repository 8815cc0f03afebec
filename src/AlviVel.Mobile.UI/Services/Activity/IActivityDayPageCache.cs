/*
 * Declares a page cache keyed by dog and day, with an async HasValue check and a Get returning a
 * Result-wrapped CombinedActivityDay.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public interface IActivityDayPageCache : IInvalidatableCache
    {
        /// <summary>
        /// Takes the dog first and the day second, the reverse of IActivityDayForUserDogCache.Get.
        /// </summary>
        Task<bool> HasValue(
            Dog dog,
            Date day);

        Task<Result<CombinedActivityDay>> Get(
            Dog dog,
            Date date);
    }
}
