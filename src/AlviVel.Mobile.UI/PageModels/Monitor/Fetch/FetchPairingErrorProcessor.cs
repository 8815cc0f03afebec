/*
 * Turns a fetch error into a force-pair prompt. It picks a title and description from the monitor
 * resources, fills them with dog names, and passes them with the error's IEEE address to the
 * caller's promptUserToForcePair callback. For unpaired and unrecognised-monitor errors it first
 * asks the dog monitor service whether this dog has a monitor, and uses "no monitor" or "different
 * monitor" wording to match. The wrong-dog case loads the other dog through the SDK so both names
 * can appear. Any other error makes it throw.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Support;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Monitor.Fetching;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Sdk;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    internal class FetchPairingErrorProcessor : IFetchPairingErrorProcessor
    {
        private readonly IDogMonitorService _dogMonitorService;
        private readonly IValvoLiodk _sdk;

        public FetchPairingErrorProcessor(IDogMonitorService dogMonitorService, IValvoLiodk sdk)
        {
            _dogMonitorService = dogMonitorService;
            _sdk = sdk;
        }

        /// <summary>
        /// The dog's Name is read in every handled case and its Id in the lookup cases. The
        /// callback receives title, description and address, in that order.
        /// </summary>
        public async Task ProcessFetchError(FetchError error, Func<string, string, IeeeAddress, Task> promptUserToForcePair, Dog dog)
        {
            switch (error)
            {
                // Unpaired and unrecognised-monitor errors go through the local helper below, so
                // their wording depends on whether the dog already has a monitor.
                case FetchError.Unpaired unpaired:
                    await PromptUserToForcePair(
                        noMonitor: (
                            title: MonitorResources.FetchUnpairedNoMonitorTitle,
                            description: MonitorResources.FetchUnpairedNoMonitorDescription.Format(dog.Name)
                        ),
                        differentMonitor: (
                            title: MonitorResources.FetchUnpairedDifferentMonitorTitle,
                            description: MonitorResources.FetchUnpairedDifferentMonitorDescription.Format(dog.Name)
                        ),
                        unpaired.IeeeAddress
                    );

                    break;

                case FetchError.UnrecognisedMonitor unrecognisedMonitor:
                    await PromptUserToForcePair(
                        noMonitor: (
                            title: MonitorResources.FetchAttachedElsewhereNoMonitorTitle,
                            description: MonitorResources.FetchAttachedElsewhereNoMonitorDescription.Format(dog.Name)
                        ),
                        differentMonitor: (
                            title: MonitorResources.FetchAttachedElsewhereDifferentMonitorTitle,
                            description: MonitorResources.FetchAttachedElsewhereDifferentMonitorDescription.Format(dog.Name)
                        ),
                        unrecognisedMonitor.IeeeAddress
                    );

                    break;

                // This case and the re-pair case skip the monitor lookup and pass one fixed
                // wording straight to the callback.
                case FetchError.AlreadyPairedOtherDog alreadyPaired:
                    await promptUserToForcePair(
                        MonitorResources.FetchAttachedElsewhereMyMonitorTitle,
                        MonitorResources.FetchAttachedElsewhereMyMonitorDescription.Format(dog.Name),
                        alreadyPaired.IeeeAddress
                    );

                    break;

                case FetchError.RequiresRePair requiresRePair:
                    await promptUserToForcePair(
                        MonitorResources.FetchUnpairedMyMonitorTitle,
                        MonitorResources.FetchUnpairedMyMonitorDescription.Format(dog.Name),
                        requiresRePair.IeeeAddress
                    );

                    break;

                // The monitor reported a different dog, so the description names that dog first
                // and this dog second.
                case FetchError.WrongDog wd:

                    // The other dog is fetched by the Guid carried in the error before the prompt
                    // is built.
                    Dog otherDog = (await _sdk.Domain.Get<Dog>(wd.DogId.AsGuid)).Value;

                    await promptUserToForcePair(
                        MonitorResources.FetchWrongDogTitle,
                        MonitorResources.FetchWrongDogDescription.Format(otherDog.Name, dog.Name),
                        wd.IeeeAddress
                    );

                    break;

                // Any FetchError subtype not listed above ends here, and so does a null error,
                // because null matches no type pattern.
                default:

                    throw new InvalidOperationException($"Unexpected fetch error: {error}");
            }

            // A local function that captures dog and the callback. It returns only after the
            // monitor lookup and the prompt have both completed.
            async Task PromptUserToForcePair((string title, string description) noMonitor,
                                             (string title, string description) differentMonitor,
                                             IeeeAddress ieeeAddress)
            {
                var dogMonitorResult = await _dogMonitorService.GetMonitor(dog.Id);

                // If the monitor result holds no value, the noMonitor pair is used. For example, a
                // dog without a monitor gets the FetchUnpairedNoMonitor title for an Unpaired
                // error.
                var (title, description) =
                    !dogMonitorResult.Data.Value.HasValue
                        ? noMonitor
                        : differentMonitor;

                await promptUserToForcePair.Invoke(title, description, ieeeAddress);
            }
        }
    }
}
