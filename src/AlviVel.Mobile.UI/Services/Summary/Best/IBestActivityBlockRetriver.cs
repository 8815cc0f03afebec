using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;

namespace AlviVel.Mobile.UI.Services.Summary.Best
{
    /// <summary>
    /// Activity blocks of the dog's best day.
    /// </summary>
    public interface IBestActivityBlockRetriver : IBlockRetriever<ActivityDay>
    {
    }
}
