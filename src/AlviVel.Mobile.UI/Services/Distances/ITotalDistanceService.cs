using System.Collections.Generic;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Distances
{
    /// <summary>
    /// Distance covered over all the given days together.
    /// </summary>
    public interface ITotalDistanceService : IDistanceService<IEnumerable<ActivityDay>>
    {
    }
}
