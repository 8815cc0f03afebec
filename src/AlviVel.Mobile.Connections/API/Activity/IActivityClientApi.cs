/*
 * Declares the async client contract for a dog's activity data: step blocks, month and day
 * summaries, total distance, activity blocks, averages and a combined day view. Every method
 * returns a Task of Result, so callers await it and check the Result rather than receiving raw
 * values.
 */
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Activity
{
    using ActivityDay = AlviVel.Mobile.Models.ActivityDay;
    using Dog = AlviVel.Common.Domain.Dog;
    public interface IActivityClientApi
    {
        Task<Result<IEnumerable<StepBlock>>> GetStepBlocks(UtcTime startTime, UtcTime endTime, Id<Dog> dogId);
        Task<Result<IEnumerable<ActivityMonthDto>>> GetActivityMonthAndDaysByDate(Date startDate, Date endDate, Id<Dog> dogId);
        Task<Result<TotalDistance>> GetTotalDistance(Date startDate, Date endDate, Id<Dog> dogId);
        /// <summary>
        /// Parameter order is not uniform: here the dog id comes first, while the range queries
        /// above take it last, so positional calls must follow each signature.
        /// </summary>
        Task<Result<IEnumerable<ActivityBlock>>> GetActivityBlocksForADay(Id<Dog> dogId, Date date);
        Task<Result<IEnumerable<ActivityDay>>> GetActivityDays(Date startDate, Date endDate, Id<Dog> dogId);
        Task<Result<IEnumerable<ActivityDay>>> GetAllActivityDays(Id<Dog> dogId);
        Task<Result<IEnumerable<ActivityBlock>>> GetAverageActivityBlocks(Id<Dog> dogId, UtcTime startTime, UtcTime endTime);
        Task<Result<CombinedActivityDay>> GetCombinedActivityForADay(Id<Dog> dogId, Date day);
    }
}
