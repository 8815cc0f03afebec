/*
 * Declares a cache returning a Result-wrapped ActivityDay for a date and dog, plus the inherited
 * IInvalidatableCache members.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Common.Domain.Dog;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;

namespace AlviVel.Mobile.UI.Services.Activity
{
    public interface IActivityDayForUserDogCache : IInvalidatableCache
    {
        Task<Result<ActivityDay>> Get(Date date, Dog dog);
    }
}
