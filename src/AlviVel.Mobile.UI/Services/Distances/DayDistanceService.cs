/*
 * Converts one ActivityDay's TotalDistance to a Distance, treating it as metres; dog is not used.
 */
using System.Threading.Tasks;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Distances
{
    public class DayDistanceService : IDayDistanceService
    {
        public Task<Distance> GetDistance(AlviVel.Common.Domain.Dog dog, ActivityDay dataSource)
        {
            return Task.FromResult(Distance.From(DistanceUnit.Metre, dataSource.TotalDistance));
        }
    }
}
