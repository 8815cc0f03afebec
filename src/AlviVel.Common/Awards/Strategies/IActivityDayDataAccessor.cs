/*
 * Asynchronously loads a dog's activity days as a list of the legacy DTO ActivityDay type aliased
 * here.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Strategies
{
    public interface IActivityDayDataAccessor
    {
        Task<List<ActivityDay>> GetActivityDays(Dog dog);
    }
}
