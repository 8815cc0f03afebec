/*
 * Page model for the root page of the pairing flow, where the user chooses Bluetooth or location
 * pairing for a dog. Initialise stores the dog and the replacing flag, which both choices pass on,
 * so it must run before either command fires. Location pairing is handed entirely to the launcher.
 * Bluetooth pairing goes through the Bluetooth prerequisite actioner before it pushes the
 * Bluetooth pair page. The cancel command closes the modal.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.UI.Services.Location.PairLauncher;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Prerequisites;
using AlviVel.Xamvvm.Core;
using FFImageLoading.Forms;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Bluetooth;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair
{
    public class PairSelectionPageModel : AlviVelPageModel, INavigationRootPageModel
    {
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IBluetoothPrerequisiteActioner _bluetoothPrerequisiteActioner;
        private readonly ILocationPairingLauncher _locationPairingLauncher;
        private Dog _dog;
        private bool _replacing;

        public PairSelectionPageModel(IModalService modalService, IMainThreadInvoker mainThreadInvoker, IBluetoothPrerequisiteActioner bluetoothPrerequisiteActioner, ILocationPairingLauncher locationPairingLauncher)
        {
            _mainThreadInvoker = mainThreadInvoker;
            _bluetoothPrerequisiteActioner = bluetoothPrerequisiteActioner;
            _locationPairingLauncher = locationPairingLauncher;
            
            // Each command ignores its parameter.
            SelectBluetoothCommand = new BaseCommand(f => LaunchBluetoothPairing());
            SelectLocationCommand = new BaseCommand(f => LaunchLocationPairing());
            CancelCommand = new BaseCommand(f => modalService.Pop(true));
        }
        
        public void Initialise(Dog dog, bool replacing)
        {
            _dog = dog;
            _replacing = replacing;
        }

        private async Task LaunchLocationPairing()
        {
            // Passes this page model as the navigation source, along with the stored dog and
            // replacing flag.
            await _locationPairingLauncher.Launch(this, _dog, _replacing, false);
        }

        private async Task LaunchBluetoothPairing()
        {
            // The page is created before the prerequisite action runs. The action only pushes it.
            var bluetoothPairPage = this.GetPageAsNewInstance(typeof(BluetoothPairPageModel));
            
            // The push is wrapped as the action the prerequisite actioner performs, and is
            // marshalled onto the main thread. The page's initialiser sets the dog and replacing
            // flag and then awaits Pair, so pairing starts as part of pushing the page.
            await _bluetoothPrerequisiteActioner.PerformAction(() => _mainThreadInvoker.InvokeOnMainThreadAsync(() => 
                    this.PushPageAsync(bluetoothPairPage, async model =>
                    {
                        var bluetoothPairPageModel = (BluetoothPairPageModel)model;
                        bluetoothPairPageModel.Initialise(_dog, _replacing);
                        await bluetoothPairPageModel.Pair();
                    }, false)));
        }
        
        public ICommand SelectBluetoothCommand { get; }
        public ICommand SelectLocationCommand { get; }
    }
}
