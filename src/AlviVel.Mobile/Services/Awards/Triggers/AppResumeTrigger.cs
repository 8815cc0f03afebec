/*
 * Trigger fixed to TriggerType.AppResume. It adds no behaviour of its own and passes its callback
 * and services straight to the base Trigger, which loads the affected dogs and then starts the
 * callback.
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
    public class AppResumeTrigger : Trigger
    {
        public AppResumeTrigger(
            Func<ITrigger, Task> triggerAction,
            IValvoLiodk valvoLiodk,
            IApplicationState applicationState,
            IDomainRepository domainRepository)
            : base(TriggerType.AppResume, triggerAction, valvoLiodk, applicationState, domainRepository)
        {
        }
    }
}
