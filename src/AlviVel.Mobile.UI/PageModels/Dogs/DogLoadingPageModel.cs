using AlviVel.Common.Async;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Marshalling;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Services.Refresh;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using AlviVel.Mobile.UI.PageModels.Menu;

namespace AlviVel.Mobile.UI.PageModels.Dogs
{
    /// <summary>
    /// Loading screen that polls the server every 15 seconds until the owner has a dog, then
    /// replaces the root with the side menu flyout.
    /// </summary>
    public class DogLoadingPageModel : AlviVelPageModel
    {
        private readonly DogSelectorPageModel _dogSelectorPageModel;
        private readonly IApplicationState _state;
        private readonly IMessenger _messenger;
        private readonly IDogFacade _dogFacade;
        private readonly IAsyncReadableRepository<AlviVel.Common.Domain.Dog> _dogRepository;
        private readonly IValvoLiodk _sdk;
        private readonly IRefreshDogService _refreshDogService;
        private readonly IDogChangeActionMarshaller _dogChangeActionMarshaller;
        private readonly IModalService _modalService;
        private readonly IProfileComponentService _profileComponentService;
        private readonly Action<DogsFetchedEventArgs> _onDogsFetchedHandler;
        private static readonly TimeSpan ServerCheckPeriod = TimeSpan.FromSeconds(15);
        private bool _isDogCheckActive;
        private bool _isDogCheckRunning;
        private bool _isAddNewDogPopupLoaded;

        public DogLoadingPageModel(IApplicationState state,
           IMessenger messenger,
           DogSelectorPageModel dogSelectorPageModel,
           IDogFacade dogFacade,
           IAsyncReadableRepository<AlviVel.Common.Domain.Dog> dogRepository,
           IValvoLiodk sdk,
           IRefreshDogService refreshDogService,
           IModalService modalService,
           BackgroundTasks backgroundTasks,
           IProfileComponentService profileComponentService)
        {
            _state = state;
            _messenger = messenger;
            _dogFacade = dogFacade;
            _dogRepository = dogRepository;
            _sdk = sdk;
            _refreshDogService = refreshDogService;
            _dogSelectorPageModel = dogSelectorPageModel;
            _isDogCheckActive = true;
            _isDogCheckRunning = false;
            _isAddNewDogPopupLoaded = false;
            _modalService = modalService;
            _profileComponentService = profileComponentService;

            //This may look like unnecessary code but without it clicking on retry doesn't alter whether dogs exist, so we stick on 
            //the add your first dog page. This is a flag to override the static call to has dogs in the first time
            //as subsequent changes are valid.
            if (_state.IsInSignInFlow)
            {
                _state.IsInSignInFlow = false;
                HasDogs = true;
            }
            else
            {
                HasDogs = _state.HasDogs;
            }

            // Handled on the main thread, as the dog selector handles the same fetch: the selector's icons are built there only.
            _onDogsFetchedHandler = (e) => Device.BeginInvokeOnMainThread(async () => await OnDogsFetched(e));
            // Removing before adding keeps at most one registration, since the page model may be
            // constructed more than once. This relies on the delegate from this instance matching
            // the one passed in both calls.
            _dogFacade.DogsFetchedDelegateHandler -= _onDogsFetchedHandler.Invoke; //stops us being subscribed twice as this pagemodel can be consturcted multiple times
            _dogFacade.DogsFetchedDelegateHandler += _onDogsFetchedHandler.Invoke;

            _messenger.Subscribe<DogProfileMessage>(this, HandleDogProfileMessage);
            AddDogCommand = new BaseCommand(async t => await AddDog());
            // The loop ends when navigation home or Dispose clears _isDogCheckActive. With a 15 second
            // period and no other triggers, checks run at about 0s, 15s, 30s and so on.
            backgroundTasks.StartInBackgroundSync(async () =>
            {
                while (_isDogCheckActive)
                {
                    // The running flag is set by the check itself and cleared when dogs are
                    // fetched or at Dispose, so if the fetch never raises that event, this wait
                    // lasts until Dispose.
                    if (_isDogCheckRunning)
                    {
                        //Facade is busy so do not spam calls, poll periodically and enter if free
                        while (_isDogCheckRunning)
                        {
                            await Task.Delay(100);
                        }
                    }
                    else
                    {
                        if (!_isAddNewDogPopupLoaded) //getting dogs currently will load us a dog which instantly closes the yellow pop up
                        {
                            PerformServerCheckForDogs();
                        }
                    }

                    await Task.Delay(ServerCheckPeriod);
                }
            });
        }

        /// <summary>
        /// Reconnecting triggers an immediate check instead of waiting for the next poll.
        /// </summary>
        protected override void OnIsNetworkConnectedChanged()
        {
            base.OnIsNetworkConnectedChanged();

            PerformServerCheckForDogs();
        }

        public ICommand AddDogCommand { get; }

        public bool HasDogs
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        private async Task AddDog()
        {
            _messenger.Send(new DogProfileMessage(null, DogProfileMessage.Status.Start, false));
            await _profileComponentService.Onboard(false);
        }

        private async Task OnDogsFetched(DogsFetchedEventArgs eventArgs)
        {
            // While the add-dog flow is open, results are ignored so that a fetched dog cannot
            // close the add-dog popup.
            if (_isAddNewDogPopupLoaded)
            {
                return;
            }

            _isDogCheckRunning = false;

            //On sign in if no dogs were found we missed loading them local early and are unable to show the selector
            //pagemodel which was needed for SyncSelectedDog, by syncing here we allow the client to 
            //wait for user to add a dog without having to close the app
            if (eventArgs.Dogs.Count > 0)
            {
                // A selected dog is synchronised before leaving this screen, because the selector
                // could not be shown at sign-in when no dogs existed.
                var initialDogId = await _dogSelectorPageModel.DogFromInitialStateFirstOrDefault(eventArgs.Dogs);

                await SyncSelectedDog(initialDogId.AsGuid);
            }

            HasDogs = eventArgs.Dogs.Count > 0;

            if (HasDogs)
            {
                NavigateToHomeScreen();
            }
        }

        private async Task SyncSelectedDog(Guid id)
        {
            // The token only stops Task.Run from starting once 10 seconds have passed. It does not
            // cancel a synchronisation that is already running, and the source is never disposed.
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            Maybe<Common.Domain.Dog> dogResult = await _dogRepository.FindById(id);

            if (dogResult.HasValue)
            {
                try
                {
                    await Task.Run(async () =>
                        await _sdk.DataSync.SynchroniseDogOccurrences(dogResult.Value), cts.Token
                        );
                }
                catch (OperationCanceledException)
                {
                    //Canceled means too much time has passed to wait for the data sync
                }
            }
        }

        protected void HandleDogProfileMessage(object sender, DogProfileMessage message)
        {
            // The add-dog flow has ended, so a fresh server check is run right away instead of
            // waiting for the next poll.
            if ((message.Result == DogProfileMessage.Status.Finished ||
                message.Result == DogProfileMessage.Status.EditFinished) &&
                !message.AddingAnotherDog)
            {
                HasDogs = _state.HasDogs;
                _isAddNewDogPopupLoaded = false;
                PerformServerCheckForDogs();
            }
            else if (message.Result == DogProfileMessage.Status.Start ||
                message.AddingAnotherDog)
            {
                _isAddNewDogPopupLoaded = true;
                HasDogs = _state.HasDogs;
            }
        }

        private void PerformServerCheckForDogs()
        {
            // A new BackgroundTasks is created for each call rather than reusing the injected one.
            var backgroundTasks = new BackgroundTasks(L);

            backgroundTasks.StartInBackgroundSync(async () =>
            {
                // Set inside the background task, so two checks started close together can both
                // run.
                _isDogCheckRunning = true;
                await _refreshDogService.Refresh(false);
            });
        }

        private void NavigateToHomeScreen()
        {
            // Root replacement must run on the UI thread. Setting HasDogs and stopping the poll
            // loop first means the next loop iteration exits.
            Device.BeginInvokeOnMainThread(async () =>
            {
                _state.HasDogs = true;
                _isDogCheckActive = false;
                await XamvvmCore.CurrentFactory.SetNewRootAndResetAsync<SideMenuFlyoutPageModel>(true);
            });
        }

        protected override void Dispose(bool disposing)
        {
            // base.Dispose is not called here, unlike the other page models.
            _isDogCheckActive = false;
            _isDogCheckRunning = false;
            _dogFacade.DogsFetchedDelegateHandler -= _onDogsFetchedHandler.Invoke;
            _messenger?.Unsubscribe<DogProfileMessage>(this);
        }
    }
}
