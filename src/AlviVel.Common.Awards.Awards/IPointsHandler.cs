/*
 * Contract for points handling: asynchronous trigger handling per dog, a forced invocation by
 * number and dog id, and an event that carries points-calculation updates.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Identification;

namespace AlviVel.Common.Awards.Awards
{
    using AlviVel.Common.Domain;

    public interface IPointsHandler
    {
        event EventHandler<PointsCalculationEventArgs> FetchInducedPointsCalculationUpdate;
        
        void ForceInvoke(int number, Id<Dog> dog);
        Task HandleTriggerForDog(TriggerType triggerType, Dog dog);
    }
}
