using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;

namespace AlviVel.SDK.Awards
{
    /// <summary>
    /// The handler that consumes the awards and updates the accumulated points accordingly.
    /// </summary>
    public interface IPointsHandler
    {
        /// <summary>
        /// When given a trigger, updates the accumulated points for the dog accordingly.
        /// </summary>
        Task HandleTriggerForDog(TriggerType triggerType, Dog dog);
    }
}
