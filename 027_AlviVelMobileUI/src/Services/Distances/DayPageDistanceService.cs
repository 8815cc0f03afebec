using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Distances
{
    /// <summary>
    /// The day page shows the distance of the activity day itself; the step blocks only tell the
    /// page whether there is data to show.
    /// </summary>
    public class DayPageDistanceService : IDayPageDistanceService
    {
        private readonly IDayDistanceService _dayDistanceService;

        public DayPageDistanceService(IDayDistanceService dayDistanceService)
        {
            _dayDistanceService = dayDistanceService;
        }

        public Task<Distance> GetDistance(AlviVel.Common.Domain.Dog dog, (ActivityDay Day, IEnumerable<StepBlock> StepBlocks) dataSource)
        {
            return _dayDistanceService.GetDistance(dog, dataSource.Day);
        }
    }
}
