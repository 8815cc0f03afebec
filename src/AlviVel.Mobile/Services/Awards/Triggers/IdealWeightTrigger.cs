/*
 * Defines a trigger that reports itself as TriggerType.IdealWeightSet. Choosing the affected dogs
 * and starting the award action in the background both happen in the Trigger base class.
 */
using AlviVel.Common.Awards;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using AlviVel.Sdk;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Awards.Triggers
{
    /// <summary>
    /// A trigger of type DogIdealWeight, with behaviour inherited from Trigger.
    /// </summary>
    public class IdealWeightTrigger : Trigger
    {
        /// <summary>
        /// Adds no state or logic; the action, SDK, application state and repository go unchanged
        /// to the base constructor.
        /// </summary>
        public IdealWeightTrigger(
            Func<ITrigger, Task> triggerAction,
            IValvoLiodk valvoLiodk,
            IApplicationState applicationState,
            IDomainRepository domainRepository)
            : base(TriggerType.IdealWeightSet, triggerAction, valvoLiodk, applicationState, domainRepository)
        {
        }
    }
}
