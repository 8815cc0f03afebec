using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Distances
{
    /// <summary>
    /// Average per day equals the total across all days divided by the number of days. For example,
    /// 9000 m over 3 days gives 3000 m.
    /// </summary>
    public class AverageDistanceService : IAverageDistanceService
    {
        private readonly ITotalDistanceService _totalDistanceService;

        public AverageDistanceService(ITotalDistanceService totalDistanceService)
        {
            _totalDistanceService = totalDistanceService;
        }

        public async Task<Distance> GetDistance(AlviVel.Common.Domain.Dog dog, IEnumerable<ActivityDay> dataSource)
        {
            var total = await _totalDistanceService.GetDistance(dog, dataSource);

            // An empty dataSource makes Count() zero, and the average is then zero. dataSource is
            // also enumerated again here after the total has been computed.
            var dayCount = dataSource.Count();
            var averageDistance = dayCount == 0
                ? Distance.From(DistanceUnit.Metre, 0)
                : Distance.From(DistanceUnit.Metre, total.In(DistanceUnit.Metre) / dayCount);

            return averageDistance;
        }
    }
}
