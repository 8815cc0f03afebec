/*
 * Totals distance over many days by asking IDayDistanceService for each day and summing them in
 * metres.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Distances
{
    public class TotalDistanceService : ITotalDistanceService
    {
        private readonly IDayDistanceService _dayDistanceService;

        public TotalDistanceService(IDayDistanceService dayDistanceService)
        {
            _dayDistanceService = dayDistanceService;
        }

        public async Task<Distance> GetDistance(AlviVel.Common.Domain.Dog dog, IEnumerable<ActivityDay> dataSource)
        {
            var distances = new List<Distance>();

            // Days are awaited one after another; e.g. 1200 m and 800 m give 2000 m, and no days
            // give 0 m.
            foreach (var day in dataSource)
            {
                distances.Add(await _dayDistanceService.GetDistance(dog, day));
            }

            return Distance.From(DistanceUnit.Metre, distances.Sum(d => d.In(DistanceUnit.Metre)));
        }
    }
}
