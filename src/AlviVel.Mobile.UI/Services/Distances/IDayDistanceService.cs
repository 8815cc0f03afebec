using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Distances
{
    /// <summary>
    /// Distance covered on one activity day.
    /// </summary>
    public interface IDayDistanceService : IDistanceService<ActivityDay>
    {
    }
}
