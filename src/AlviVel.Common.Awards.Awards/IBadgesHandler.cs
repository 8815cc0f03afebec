/*
 * Contract for asynchronously handling a trigger type raised for one dog.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;

namespace AlviVel.Common.Awards.Awards
{
    public interface IBadgesHandler
    {
        Task HandleTriggerForDog(TriggerType triggerType, Dog dog);
    }
}
