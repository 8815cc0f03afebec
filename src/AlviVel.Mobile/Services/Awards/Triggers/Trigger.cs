/*
 * Base for award triggers. Each instance carries a fixed TriggerType and a callback. A manual
 * trigger first fills DogsAffected with the dogs to act on, then hands the trigger itself to the
 * callback on a thread-pool task that is not awaited. The two public entry points differ only in
 * how the dogs are fetched from the SDK's dog part.
 */
using AlviVel.Common.Awards;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts.Deprecated;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Awards.Triggers
{
    public abstract class Trigger : ITrigger
    {
        private readonly IValvoLiodk _valvoLiodk;
        private readonly IApplicationState _applicationState;
        private readonly Func<ITrigger, Task> _triggerAction;
        private readonly IDomainRepository _domainRepository;

        protected Trigger(
            TriggerType triggerType,
            Func<ITrigger, Task> triggerAction,
            IValvoLiodk valvoLiodk,
            IApplicationState applicationState,
            IDomainRepository domainRepository)
        {
            TriggerType = triggerType;
            _triggerAction = triggerAction;
            _valvoLiodk = valvoLiodk;
            _applicationState = applicationState;
            _domainRepository = domainRepository;
        }

        public TriggerType TriggerType { get; }
        public List<Dog> DogsAffected { get; protected set; }

        public async Task ManualTriggerForAllDogs()
        {
            await InnerManualTrigger(async (dogsSdkPart) =>
            {
                var result = await dogsSdkPart.Get();
                // A failed fetch gives an empty list, so the callback still runs, with no dogs.
                return result.Succeeded ? result.Data.Value : new List<Dog>();
            });
        }

        public async Task ManualTriggerForDogs(IEnumerable<Guid> dogIds)
        {
            await InnerManualTrigger(async (dogsSdkPart) =>
            {
                // All ids are fetched concurrently. Failed lookups are dropped without notice, so
                // DogsAffected can be shorter than dogIds; for example, three ids with one failure
                // give two dogs.
                return (await Task.WhenAll(dogIds.Select(async id => await dogsSdkPart.Get(id))))
                    .Where(r => r.Succeeded)
                    .Select(r => r.Data.Value)
                    .ToList();
            });
        }

        private async Task InnerManualTrigger(Func<IValvoLiodkPart<Dog>, Task<List<Dog>>> getDogsAffected)
        {
            IValvoLiodkPart<Dog> dogsSdkPart = _valvoLiodk.Dogs;

            DogsAffected = await getDogsAffected(dogsSdkPart);

            // The callback is started and discarded, so this method returns once DogsAffected is
            // set. Exceptions thrown by the callback are not observed here.
            _ = Task.Run(async () => { await _triggerAction(this); });
        }
    }
}
