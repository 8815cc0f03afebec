using System.Collections.Generic;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Distances
{
    /// <summary>
    /// Distance covered on an average day of the given days.
    /// </summary>
    public interface IAverageDistanceService : IDistanceService<IEnumerable<ActivityDay>>
    {
    }
}
