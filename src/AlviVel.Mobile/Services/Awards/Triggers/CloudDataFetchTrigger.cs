/*
 * Defines a trigger that reports itself as TriggerType.CloudDataSync. Everything else comes from
 * Trigger, which fills DogsAffected from the SDK's dog part and then starts the injected action
 * without awaiting it.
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
    /// A trigger of type CloudDataFetch, with behaviour inherited from Trigger.
    /// </summary>
    public class CloudDataFetchTrigger : Trigger
    {
        /// <summary>
        /// Only the trigger type is fixed here; the action and all dependencies pass unchanged to
        /// the base.
        /// </summary>
        public CloudDataFetchTrigger(
            Func<ITrigger, Task> triggerAction,
            IValvoLiodk valvoLiodk,
            IApplicationState applicationState,
            IDomainRepository domainRepository)
            : base(TriggerType.CloudDataSync, triggerAction, valvoLiodk, applicationState, domainRepository)
        {
        }
    }
}
