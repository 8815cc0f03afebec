/*
 * Declares a cache of activity blocks per date and dog, returning a Result of blocks and
 * inheriting IInvalidatableCache.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public interface IActivityBlocksForDayCache : IInvalidatableCache
    {
        Task<Result<IEnumerable<ActivityBlock>>> Get(Date date, Dog dog);
    }
}
