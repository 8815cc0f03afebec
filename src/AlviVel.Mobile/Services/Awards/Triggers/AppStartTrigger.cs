/*
 * Trigger fixed to TriggerType.AppStart. Everything but the type comes from the caller: the
 * callback, the SDK, application state and the domain repository all go unchanged to the base
 * Trigger, which does the dog loading and runs the callback.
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
    public class AppStartTrigger : Trigger
    {
        public AppStartTrigger(
            Func<ITrigger, Task> triggerAction,
            IValvoLiodk valvoLiodk,
            IApplicationState applicationState,
            IDomainRepository domainRepository)
            : base(TriggerType.AppStart,
                   triggerAction,
                   valvoLiodk,
                   applicationState,
                   domainRepository)
        {
        }
    }
}
