/*
 * Modal that checks a dog's monitor before letting the user start a walk with live tracking. Init
 * stores the dog, and each OnAppearing or try-again runs UpdateForDog, which sets
 * CurrentLoadingState to Complete or to Failed with a reason; the view binds to these states.
 * Confirming starts live tracking and closes the modal on success, or shows the server failure
 * state and keeps the modal open.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Monitors;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks {
    public class StartWalkPageModel : AlviVelPageModel, INonDisruptableModal {
        private readonly IDogMonitorService _dogMonitorService;
        private readonly IConnectivity _connectivity;
        private readonly ILocationClientApi _locationClientApi;
        private readonly IModalService _modalService;

        public StartWalkPageModel(
            IDogMonitorService dogMonitorService,
            IModalService modalService,
            IConnectivity connectivity,
            ILocationClientApi locationClientApi) {

            _dogMonitorService = dogMonitorService;
            _connectivity = connectivity;
            _locationClientApi = locationClientApi;
            _modalService = modalService;
            
            CancelCommand = new BaseCommand(obj => _modalService.Pop(true));
            TryAgainCommand = new BaseCommand(async obj => {
                // Reset to Loading first, so the view leaves the failure state while the retry
                // runs.
                CurrentLoadingState = LoadingState.Loading;
                await UpdateForDog(Dog);
            });
            ConfirmCommand = new BaseCommand(obj => ConfirmStartWalk());

            // The page starts in Loading, so only the loading state shows until the first check
            // finishes.
            CurrentLoadingState = LoadingState.Loading;
        }

        private async Task ConfirmStartWalk() {
            // Dog is set by Init, which must run before confirming or appearing.
            if (await TryStartLiveTracking(Dog.Id)) {
                await _modalService.Pop(true);
            } else {
                DisplayServerConnectionFailure();
            }
        }

        public void Init(Dog dog) {
            Dog = dog;
        }

        public override async void OnAppearing() {
            await UpdateForDog(Dog);

            base.OnAppearing();
        }

        private async Task<bool> TryStartLiveTracking(Guid dogId) {
            var res = await _locationClientApi.StartLiveTrackingForWalk(dogId);
            return res.Succeeded;
        }

        private async Task UpdateForDog(Dog dog) {
            // Offline is reported before any server call, as PhoneOffline rather than
            // ServerUnreachable.
            if (!_connectivity.IsConnected) {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.PhoneOffline;
                return;
            }
            
            var monitorRetrievalResult = await _dogMonitorService.GetMonitorFresh(dog.Id);

            // A failed call, no monitor, or a monitor that is not a location monitor all show
            // ServerUnreachable.
            if (monitorRetrievalResult.Failed || !monitorRetrievalResult.Data.Value.HasValue || !(monitorRetrievalResult.Data.Value.Value.Monitor is LocationMonitor)) {
                DisplayServerConnectionFailure();
                return;
            }

            // Reached only when the dog has a location monitor; OverlayStaleData is cleared here
            // and set nowhere else in this class.
            OverlayStaleData = false;
            CurrentLoadingState = LoadingState.Complete;
        }

        private void DisplayServerConnectionFailure() {
            CurrentLoadingState = LoadingState.Failed;
            FailureReason = LoadingFailureReason.ServerUnreachable;
        }

        public Dog Dog {
            get => GetField<Dog>();
            set => SetField(value);
        }

        public LoadingFailureReason FailureReason {
            get => GetField<LoadingFailureReason>();
            set => SetField(value);
        }
        
        public LoadingState CurrentLoadingState {
            get => GetField<LoadingState>();
            set => SetField(value);
        }
        
        public bool OverlayStaleData {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand TryAgainCommand { get; }
        public ICommand ConfirmCommand { get; }
    }
}
