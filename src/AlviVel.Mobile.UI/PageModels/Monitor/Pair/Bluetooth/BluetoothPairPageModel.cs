using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Mobile.Monitor.Pairing;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Bluetooth
{
    /// <summary>
    /// Pairs a Bluetooth monitor with one dog. The caller has already dealt with Bluetooth being off
    /// or not permitted, and must call Initialise before Pair. A monitor already attached to a dog is
    /// only taken over after the owner agrees, through a force pair.
    /// </summary>
    public class BluetoothPairPageModel : BluetoothMonitorPageModel
    {
        private bool _replacing;

        public BluetoothPairPageModel(IPairService pairService, IAlertDialogs alertDialogs, IHapticFeedback hapticFeedback, IModalService modalService)
            : base(pairService, alertDialogs, hapticFeedback, modalService)
        {
            CancelCommand = new BaseCommand(_ => Cancel());
        }

        /// <summary>
        /// replacing is true when the dog's current monitor is being replaced, which changes the
        /// wording of the prompts.
        /// </summary>
        public void Initialise(Dog dog, bool replacing)
        {
            InitialiseDog(dog);
            _replacing = replacing;
        }

        /// <summary>
        /// Success, or a cancel, closes the modal; errors are handled in HandlePairError.
        /// </summary>
        public async Task Pair()
        {
            await RunPair(() => _pairService.Pair(_statusUpdater, _dog), HandlePairError);
        }

        /// <summary>
        /// Stops pairing. The running pair then ends without an error and closes the modal.
        /// </summary>
        public void Cancel()
        {
            _pairService.Cancel();
        }

        private async Task HandlePairError(PairError pairError)
        {
            switch (pairError)
            {
                case PairError.AlreadyPairedMyDog alreadyPairedMyDog:
                    var (ownedTitle, ownedDescription) = alreadyPairedMyDog.Dog.Id == _dog.Id
                        ? (MonitorResources.ReplaceAlreadyAttachedToThisDogTitle, MonitorResources.ReplaceAlreadyAttachedToThisDogDescription)
                        : _replacing
                            ? (MonitorResources.ReplaceAlreadyAttachedToOwnedDogTitle, MonitorResources.ReplaceAlreadyAttachedToOwnedDogDescription)
                            : (MonitorResources.PairAlreadyAttachedToOwnedDogTitle, MonitorResources.PairAlreadyAttachedToOwnedDogDescription);

                    await PromptUserToForcePair(
                        ownedTitle,
                        string.Format(ownedDescription, alreadyPairedMyDog.Dog.Name, _dog.Name),
                        alreadyPairedMyDog.IeeeAddress);
                    break;

                case PairError.AlreadyPairedOtherDog alreadyPairedOtherDog:
                    var (unownedTitle, unownedDescription) = _replacing
                        ? (MonitorResources.ReplaceAlreadyAttachedToUnownedDogTitle, MonitorResources.ReplaceAlreadyAttachedToUnownedDogDescription)
                        : (MonitorResources.PairAlreadyAttachedToUnownedDogTitle, MonitorResources.PairAlreadyAttachedToUnownedDogDescription);

                    await PromptUserToForcePair(
                        unownedTitle,
                        string.Format(unownedDescription, _dog.Name),
                        alreadyPairedOtherDog.IeeeAddress);
                    break;

                case PairError.Timeout _:
                    await AlertUserOfTimeout();
                    await Pair();
                    break;

                case PairError.Fatal _:
                    await PromptUserToRetry(Pair);
                    break;

                default:
                    throw new Exception($"Unhandled pair error: {pairError.GetType()}");
            }
        }
    }
}
