/*
 * Declares a cache returning a Result of ActivityMonthDto items for a dog between a start date and
 * an end date.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public interface IActivityHistoryCache : IInvalidatableCache
    {
        Task<Result<IEnumerable<ActivityMonthDto>>> Get(
            Dog dog,
            Date startDate,
            Date endDate);
    }
}
