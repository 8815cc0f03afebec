/*
 * Keeps a waiting screen up until the server reports at least one dog for the user, then makes the
 * side-menu home the new navigation root. The constructor clears the shared dog selector and
 * starts a background loop that asks the selector to refresh dogs about every 15 seconds. Results
 * come back through the dog facade's fetched event into OnDogsFetched. Three flags shared by the
 * loop, that handler and the add-dog popup messages decide whether a check may start. Navigation
 * or Dispose clears the active flag, which ends the loop on its next pass.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.PageModels.Menu;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs {
    
    public class DogLoadingPageModel : AlviVelPageModel {
        private readonly DogSelectorPageModel _dogSelectorPageModel;
        private readonly IApplicationState _state;
        private readonly IMessenger _messenger;
        private readonly IDogFacade _dogFacade;
        private readonly IAsyncReadableRepository<User> _userRepository;
        private readonly IAsyncReadableRepository<Dog> _dogRepository;
        private readonly IValvoLiodk _sdk;
        private readonly Action<DogsFetchedEventArgs> _onDogsFetchedHandler;

        /// <summary>
        /// _isDogCheckActive keeps the polling loop going. _isDogCheckRunning is set when a refresh
        /// starts and is cleared only by OnDogsFetched or Dispose; while it is set, the loop waits.
        /// _isAddNewDogPopupLoaded follows DogProfileMessage; while it is set, the loop starts no
        /// checks and fetched results are ignored.
        /// </summary>
        private bool _isDogCheckActive;
        private bool _isDogCheckRunning;
        private bool _isAddNewDogPopupLoaded;

        public bool HasDogs
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string NoDogsMessageAddDog
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string NoDogsSharePrompt
        {
            get => GetField<string>();
            set => SetField(value);
        }

        /// <summary>
        /// Pause after each loop pass, so checks are at least 15 seconds apart, and further apart
        /// when a refresh is slow to report.
        /// </summary>
        private static readonly TimeSpan ServerCheckPeriod = TimeSpan.FromSeconds(15);

        public DogLoadingPageModel() : this (
            AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<DogSelectorPageModel>(),
            AlviVelIoC.Resolve<IDogFacade>(),
            AlviVelIoC.Resolve<IAsyncReadableRepository<User>>(),
            AlviVelIoC.Resolve<IAsyncReadableRepository<Dog>>(),
            AlviVelIoC.Resolve<IValvoLiodk>()
            ) { }

        public DogLoadingPageModel(
            IApplicationState state,
            IMessenger messenger,
            DogSelectorPageModel dogSelectorPageModel,
            IDogFacade dogFacade,
            IAsyncReadableRepository<User> userRepository,
            IAsyncReadableRepository<Dog> dogRepository,
            IValvoLiodk sdk) {
            _state = state;
            _messenger = messenger;
            _dogFacade = dogFacade;
            _userRepository = userRepository;
            _dogRepository = dogRepository;
            _sdk = sdk;
            _dogSelectorPageModel = dogSelectorPageModel;

            // The check stays active until navigation to the home screen or Dispose; it is not
            // running yet, and no add-dog popup is open.
            _isDogCheckActive = true;
            _isDogCheckRunning = false;
            _isAddNewDogPopupLoaded = false;

            // HasDogs starts true and turns false only after a fetch reports zero dogs.
            HasDogs = true;
            NoDogsMessageAddDog = " " + MenuResources.SideMenuPageAddDogButton + " ";
            NoDogsSharePrompt = " " + DogsResources.EditProfileShareDog + " ";

            // The handler is kept in a field so Dispose detaches the same delegate. Detaching
            // before attaching leaves the event holding it at most once.
            _onDogsFetchedHandler = async (e) => await OnDogsFetched(e);
            _dogFacade.DogsFetchedDelegateHandler -= _onDogsFetchedHandler.Invoke;
            _dogFacade.DogsFetchedDelegateHandler += _onDogsFetchedHandler.Invoke;
            _messenger.Subscribe<DogProfileMessage>(this, HandleDogProfileMessage);

            // reset dog data because a page from the menu was visible this initialisation would get skipped otherwise
            var dogSelector = AlviVelIoC.Resolve<DogSelectorPageModel>();

            dogSelector.DogList?.Clear();
            dogSelector.InitialDogId = default(Guid);
            dogSelector.SelectedDog = null;

            // then repeatedly call the server while this page model is active
            Task.Run(async () => {
                while (_isDogCheckActive) {
                    if (_isDogCheckRunning) {
                        while (_isDogCheckRunning) {
                            await Task.Delay(100);
                        }
                    } else if (!_isAddNewDogPopupLoaded) {
                        PerformServerCheckForDogs();
                    }
                    await Task.Delay(ServerCheckPeriod);
                }
            });
        }

        /// <summary>
        /// A connectivity change in either direction starts an extra check at once, outside the
        /// 15-second cycle and without looking at the popup flag.
        /// </summary>
        protected override void OnIsNetworkConnectedChanged() {
            base.OnIsNetworkConnectedChanged();
            PerformServerCheckForDogs();
        }

        /// <summary>
        /// While the add-dog popup is open, the result is dropped and the running flag stays set,
        /// so the loop keeps waiting. Otherwise, if dogs came back, the chosen dog's occurrences
        /// are synced before navigating. If none came back, HasDogs becomes false and the page
        /// stays.
        /// </summary>
        private async Task OnDogsFetched(DogsFetchedEventArgs eventArgs) {
            if (_isAddNewDogPopupLoaded)
                return;

            _isDogCheckRunning = false;

            if (eventArgs.Dogs.Count > 0) {
                // if found dogs, attempt to read and retrieve the first of the previous dog selection or the first dog in the dog list
                var selectedDog = _dogSelectorPageModel.DogFromInitialStateFirstOrDefault(eventArgs.Dogs);

                await SyncSelectedDog(selectedDog.Id);
            }

            HasDogs = eventArgs.Dogs.Count > 0;

            if (HasDogs)
                NavigateToHomeScreen();
        }

        private async Task SyncSelectedDog(Guid id)
        {
            // The ten-second token is handed to Task.Run. A cancellation it raises is swallowed
            // below, so OnDogsFetched still goes on to navigation.
            var ts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            var token = ts.Token;
            
            // A dog not found in the local repository is skipped, with no sync.
            var dogResult = await _dogRepository.FindById(id);
            if (dogResult.HasValue)
            {
                try
                {
                    await Task.Run(async () => await _sdk.DataSync.SynchroniseDogOccurrences(dogResult.Value), token);
                }
                catch (OperationCanceledException)
                {
                    // Do nothing, we want to continue
                }
            }
        }

        /// <summary>
        /// Done or Cancelled means the popup has closed, so checks resume with one started right
        /// away. PopupLoaded, sent by SideMenuPageModel.AddDog, pauses them. Other statuses change
        /// nothing.
        /// </summary>
        protected void HandleDogProfileMessage(object sender, DogProfileMessage message) {
            if (message.Result == DogProfileMessage.Status.Done || message.Result == DogProfileMessage.Status.Cancelled) {
                _isAddNewDogPopupLoaded = false;
                PerformServerCheckForDogs();
            }
            else if (message.Result == DogProfileMessage.Status.PopupLoaded) {
                _isAddNewDogPopupLoaded = true;
            }
        }

        /// <summary>
        /// Fire-and-forget: the method returns before the flag is set inside the task, so the loop
        /// can briefly still see no check running.
        /// </summary>
        private void PerformServerCheckForDogs() {
            Task.Run(async () => {
                _isDogCheckRunning = true;
                await _dogSelectorPageModel.RefreshDogs(true);
            });
        }

        /// <summary>
        /// Runs on the UI thread. Setting the application state's HasDogs first makes
        /// SideMenuPageModel act on the home side menu instead of the loading one. Clearing the
        /// active flag ends the polling loop. The selected dog is announced only after the new root
        /// is set.
        /// </summary>
        private void NavigateToHomeScreen() {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                _state.HasDogs = true;
                _isDogCheckActive = false;
                await XamvvmCore.CurrentFactory.SetNewRootAndResetAsync<SideMenuNavigationPageModel>();
                _messenger?.Send(new DogSelectedMessage(_dogSelectorPageModel.SelectedDog));
            });
        }

        /// <summary>
        /// Stops the loop, releases any wait on a running check, and detaches both subscriptions,
        /// so this instance gets no further fetch results or profile messages.
        /// </summary>
        protected override void Dispose(bool disposing) {
            _isDogCheckActive = false;
            _isDogCheckRunning = false;
            _dogFacade.DogsFetchedDelegateHandler -= _onDogsFetchedHandler.Invoke;
            _messenger?.Unsubscribe<DogProfileMessage>(this);
        }
    }
}
