/*
 * Trigger fixed to TriggerType.WeightMeasurement. It only picks the type and forwards the callback
 * and services to the base Trigger, which loads the affected dogs and then starts the callback.
 */
using AlviVel.Common.Awards;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using AlviVel.Sdk;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Awards.Triggers
{
    public class WeightMeasurementTrigger : Trigger
    {
        public WeightMeasurementTrigger(
            Func<ITrigger, Task> triggerAction,
            IValvoLiodk valvoLiodk,
            IApplicationState applicationState,
            IDomainRepository domainRepository)
            : base(TriggerType.WeightMeasurement,
                   triggerAction,
                   valvoLiodk,
                   applicationState,
                   domainRepository)
        {
        }
    }
}
