using System.Collections.Generic;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Distances
{
    /// <summary>
    /// Distance shown on the day page, from the day and the step blocks recorded on it.
    /// </summary>
    public interface IDayPageDistanceService : IDistanceService<(ActivityDay Day, IEnumerable<StepBlock> StepBlocks)>
    {
    }
}
