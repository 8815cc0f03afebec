/*
 * Declares a cache returning a Result of TotalDistance for a date range and a dog id; here the dog
 * id comes last, unlike in the other activity caches.
 */
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public interface ITotalDistanceCache : IInvalidatableCache
    {
        Task<Result<TotalDistance>> Get(
            Date startDate,
            Date endDate,
            Id<Dog> dogId);
    }
}
