using System.Threading.Tasks;
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;

namespace AlviVel.SDK.Awards
{
    /// <summary>
    /// The handler that consumes the awards and updates the badges accordingly.
    /// </summary>
    public interface IBadgesHandler
    {
        /// <summary>
        /// When given a trigger, updates the badges and the badge progression accordingly.
        /// </summary>
        Task HandleTriggerForDog(TriggerType triggerType, Dog dog);
    }
}
