/*
 * Trigger fixed to TriggerType.AddProfilePhoto. It only chooses the type; all loading of affected
 * dogs and the call to the supplied callback happen in the base Trigger.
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
    public class ProfilePhotoTrigger : Trigger
    {
        public ProfilePhotoTrigger(
            Func<ITrigger, Task> triggerAction,
            IValvoLiodk valvoLiodk,
            IApplicationState applicationState,
            IDomainRepository domainRepository)
            : base(TriggerType.AddProfilePhoto, triggerAction, valvoLiodk, applicationState, domainRepository)
        {
        }
    }
}
