using System.Collections.Generic;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;

namespace AlviVel.Mobile.UI.Services.Summary.Average
{
    /// <summary>
    /// Activity blocks of an average day over the given days.
    /// </summary>
    public interface IAverageActivityBlockRetriever : IBlockRetriever<IEnumerable<ActivityDay>>
    {
    }
}
