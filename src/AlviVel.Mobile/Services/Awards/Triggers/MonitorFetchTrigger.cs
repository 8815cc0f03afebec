/*
 * Trigger fixed to TriggerType.MonitorFetch. It has no members of its own; the base Trigger fills
 * DogsAffected from the SDK and then runs the supplied callback with this instance.
 */
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts.Deprecated;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Awards.Triggers
{
    public class MonitorFetchTrigger : Trigger
    {
        public MonitorFetchTrigger(
            Func<ITrigger, Task> triggerAction,
            IValvoLiodk valvoLiodk,
            IApplicationState applicationState,
            IDomainRepository domainRepository)
            : base(TriggerType.MonitorFetch, triggerAction, valvoLiodk, applicationState, domainRepository)
        {
        }
    }
}
