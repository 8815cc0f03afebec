/*
 * Keeps a header dog selector in step with the app's dog list and with the current-dog service.
 * App lifecycle messages load the dogs, build an icon view model per dog and choose the first
 * selection. Dog profile messages insert, remove or rename entries, and the facade's DogsFetched
 * event replaces the icon list when the fetched ids differ. A selection can come from two
 * directions. Setting SelectedDog looks the dog up in the SDK and passes it to the current-dog
 * service in the background, while a change reported by that service only updates the name and
 * raises a property change. SelectedDog, SelectedDogName and DogIcons are the state these paths
 * share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Logging;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Refresh;
using DogModel = AlviVel.Mobile.Models.Dog;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Sdk;
using AlviVel.Common.Async;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    public class DogSelectorPageModel : AlviVelPageModel
    {
        // Service dependencies

        private readonly IDogFacade _dogFacade;
        private readonly IMessenger _messenger;
        private readonly IValvoLiodk _sdk;
        private readonly IRefreshDogService _dogRefreshService;
        private readonly ICurrentChanger<Dog> _currentDogService;
        private readonly IApplicationState _state;
        private readonly BackgroundTasks _backgroundTasks;

        // Fields

        private Id<Dog> _selectedDog;
        private string _selectedDogName;

        public DogSelectorPageModel(
            IDogFacade dogFacade,
            IMessenger messenger,
            IConnectivity connectivity,
            ILogger logger,
            IAlertDialogs alertDialogs,
            IApplicationState state,
            IValvoLiodk sdk,
            IAlviVelDatabase alviVelDatabase,
            ICurrentChanger<Dog> currentDogService,
            IMap mapper,
            IRefreshDogService dogRefreshService,
            INavigationStateHelper navigationStateHelper,
            BackgroundTasks backgroundTasks,
            IOpenUrlService openUrlService)
            : base(mapper, logger, messenger, alertDialogs, connectivity, openUrlService, alviVelDatabase, navigationStateHelper)
        {
            _dogFacade = dogFacade;
            _messenger = messenger;
            _sdk = sdk;
            _currentDogService = currentDogService;
            _dogRefreshService = dogRefreshService;
            _state = state;
            _backgroundTasks = backgroundTasks;
            // Read once at construction. DogFromInitialStateFirstOrDefault prefers this id when
            // choosing a selection, and Dispose resets it to Guid.Empty.
            InitialDogId = state.SelectedDogId;
            DogIcons = new FastObservableCollection<DogIconViewModel>();
            SubscribeToMessenger();
            // Selection changes made elsewhere through the current-dog service arrive in
            // CurrentDogChangedExternally.
            _currentDogService.RegisterForExternalChanges(this, CurrentDogChangedExternally);
            // The handler stays attached for the model's lifetime; Dispose does not detach it.
            // Handled on the main thread: the bound icon list is read and replaced there, never by two fetches at once.
            _dogFacade.DogsFetched += (sender, eventArgs) => Device.BeginInvokeOnMainThread(async () => await OnDogsSyncedWithCloud(sender, eventArgs));
        }

        internal void SubscribeToMessenger()
        {
            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppLifecycleMessage);
            _messenger.Subscribe<DogProfileMessage>(this, HandleDogProfileMessage);
        }

        /*
         * Public properties
         */

        public FastObservableCollection<DogIconViewModel> DogIcons { get; }

        public Guid InitialDogId { get; set; }

        public Id<Dog> SelectedDog
        {
            get => _selectedDog;
            set
            {
                SetField(ref _selectedDog, value);
                // This runs on every assignment, because SetField's result is not checked. The
                // background task resolves the dog and, when it is found, updates the name and
                // hands the id to the current-dog service.
                _backgroundTasks.StartInBackgroundSync(async () => await ChangeCurrentDogInternally(this, value), nameof(SelectedDog));
            }
        }

        public string SelectedDogName
        {
            get => _selectedDogName;
            set => SetField(ref _selectedDogName, value);
        }

        /*
         * Change to a new dog, initiated internally by the DogSelectorPageModel
         */
        private async Task ChangeCurrentDogInternally(
            object sender,
            Id<Dog> dogId)
        {
            var maybeDogId = dogId.ToMaybe();
            var maybeDog = await GetDog(maybeDogId);
            // An id the SDK cannot resolve leaves both the name and the current-dog service
            // unchanged.
            if (!maybeDog.HasValue) return;
            ChangeDogName(maybeDog.Value);
            _currentDogService.InternallyChange(maybeDogId);
        }

        /*
         * Change to a new dog, initiated externally by the CurrentDog service
         */
        private async Task CurrentDogChangedExternally(Maybe<Id<Dog>> maybeDogId)
        {
            var maybeDog = await GetDog(maybeDogId);
            if (!maybeDog.HasValue) return;
            ChangeDogName(maybeDog.Value);
            // ChangeDog is used instead of the SelectedDog setter, so a change that came from the
            // service is not sent back through InternallyChange.
            ChangeDog(maybeDogId.Value);
        }

        private async Task<Maybe<Dog>> GetDog(Maybe<Id<Dog>> maybeDogId)
        {
            // With no id there is no lookup, and the callers then return without changing
            // anything.
            if (!maybeDogId.HasValue) return Maybe<Dog>.Nothing;
            return await _sdk.Domain.Get<Dog>(maybeDogId.Value.AsGuid);
        }

        private void ChangeDogName(Dog dog)
        {
            SelectedDogName = dog.Name;
        }

        private void ChangeDog(Id<Dog> dogId)
        {
            // The cast to object tests the reference against null without using any equality
            // operator that Id defines. The property change is raised only for a first or a
            // different id.
            if((object)_selectedDog == null || _selectedDog != dogId)
            {
                _selectedDog = dogId;
                OnPropertyChanged(nameof(SelectedDog));
            }
        }

        /*
         * Message handling
         */

        public async void HandleAppLifecycleMessage(object sender, AppLifecycleMessage message)
        {
            switch (message.Result)
            {
                case AppLifecycleMessage.Status.Startup:
                case AppLifecycleMessage.Status.DogPageAppeared:
                    var dogs = await _dogFacade.Get();
                    DogIcons.Reset(await BuildDogIconViewModels(dogs));
                    // The service is initialized before SelectedDog is assigned on the next line,
                    // since that assignment starts the background task that calls
                    // InternallyChange.
                    _currentDogService.Init();
                    // Picks the dog matching InitialDogId, otherwise the first dog. With no dogs
                    // the selection becomes null.
                    SelectedDog = await DogFromInitialStateFirstOrDefault(dogs);
                    break;
                case AppLifecycleMessage.Status.HaveSent:
                    // Disposing unsubscribes and clears the icons and resets the selection and its
                    // name.
                    Dispose();
                    break;
            }
        }

        /// <summary>
        /// Updates the currently selected dog if dog has changed or updates the already existing icons if dog has changed/been added/been removed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        private async void HandleDogProfileMessage(object sender, DogProfileMessage message)
        {
            switch (message.Result)
            {
                case DogProfileMessage.Status.Paired:
                case DogProfileMessage.Status.Shared:
                case DogProfileMessage.Status.Changed:
                case DogProfileMessage.Status.Refreshed:

                    try //On areas without AppContributor, there is occasionally a NullReferenceException when trying to reset the SelectedDog => Print it as a warning
                    {
                        // Without a selection, profile updates are ignored. With one, the name is
                        // taken from message.Dog as given, and then a non-forced refresh is
                        // requested.
                        if ((object)SelectedDog == null) break;
                        SelectedDogName = message.Dog.Name;
                        await _dogRefreshService.Refresh(false);
                    }
                    catch (Exception ex)
                    {
                        L.Log(LogEntry.Warn(this, LogData.Create(ex,
                            $"Problem after {nameof(DogProfileMessage)}.{nameof(DogProfileMessage.Status)}.Paired/Shared/Changed")));
                    }

                    break;

                case DogProfileMessage.Status.Created:

                    try
                    {
                        // A created dog goes to the front of the list and becomes the selection,
                        // and through the setter it also reaches the current-dog service.
                        DogIcons.Insert(0, await BuilDogIconViewModel(message.Dog));
                        SelectedDog = new Id<Dog>(message.Dog.Id);
                    }
                    catch (Exception ex)
                    {
                        L.Log(LogEntry.Warn(this, LogData.Create(ex,
                            $"Problem after {nameof(DogProfileMessage)}.{nameof(DogProfileMessage.Status)}.Created")));
                    }

                    break;

                case DogProfileMessage.Status.Removed:

                    try
                    {
                        // First throws when no icon has the removed dog's id. The catch below logs
                        // that as a warning, and the list is left unchanged.
                        var dogIconToRemove = DogIcons.First(dogIcon => dogIcon.Id.Equals(new Id<Dog>(message.Dog.Id)));
                        DogIcons.Remove(dogIconToRemove);
                        dogIconToRemove.Unsubscribe();

                        if (DogIcons.Count == 0)
                        {
                            LastDogRemoved();
                        }

                        // Reselects from the facade's dog list rather than from the icons, using
                        // the same rule: InitialDogId first, then the first dog.
                        SelectedDog = await DogFromInitialStateFirstOrDefault(await _dogFacade.Get());
                    }
                    catch (Exception ex)
                    {
                        L.Log(LogEntry.Warn(this, LogData.Create(ex,
                            $"Problem after {nameof(DogProfileMessage)}.{nameof(DogProfileMessage.Status)}.Removed")));
                    }

                    break;
            }
        }

        private async Task OnDogsSyncedWithCloud(object sender, DogsFetchedEventArgs eventArgs)
        {
            // Icons for the fetched dogs are built first and swapped in only when the ordered ids
            // differ, so an unchanged fetch leaves the bound list untouched.
            var dogIcons = await BuildDogIconViewModels(eventArgs.Dogs);

            if (!AreEqual(DogIcons.ToList(), dogIcons))
            {
                foreach (var dogIcon in dogIcons)
                {
                    dogIcon.Unsubscribe();
                }

                DogIcons.Reset(dogIcons);
            }

            // Only the name is refreshed from the fetch. The selection itself stays even when the
            // selected dog is absent from the fetched list.
            if ((object)SelectedDog != null)
            {
                var dogFromFetch = eventArgs.Dogs.FirstOrDefault(dog => dog.Id.Equals(SelectedDog.AsGuid));
                if (dogFromFetch != null) SelectedDogName = dogFromFetch.Name;
            }
        }

        private async Task<DogIconViewModel> BuilDogIconViewModel(DogModel dog)
        {
            // Each icon receives the facade, messenger and logger, and is initialized with its
            // dog's id before it is returned.
            var dogIcon = new DogIconViewModel(_dogFacade, _messenger, L);
            await dogIcon.Init(new Id<Dog>(dog.Id));
            return dogIcon;
        }

        private async Task<List<DogIconViewModel>> BuildDogIconViewModels(List<DogModel> dogs)
        {
            var dogIconViewModels = new List<DogIconViewModel>();
            
            // Dogs are built one after another in input order, and AreEqual's index-by-index
            // comparison depends on that order.
            foreach(var dog in dogs)
            {
                dogIconViewModels.Add(await BuilDogIconViewModel(dog));
            }

            return dogIconViewModels;
        }

        /// <summary>
        /// Comparison is by id and by position. For example, [A, B] against [B, A] fails at index 0
        /// and returns false. Two null lists count as equal, and one null list does not.
        /// </summary>
        public bool AreEqual(List<DogIconViewModel> dogIconList1, List<DogIconViewModel> dogIconList2)
        {
            if (dogIconList1 == null && dogIconList2 == null) return true;
            if (dogIconList1 == null || dogIconList2 == null) return false;
            if (dogIconList1.Count != dogIconList2.Count) return false;

            var areEqual = true;

            for (var i = 0; i < dogIconList2.Count; i++)
            {
                if (dogIconList1[i].Id != dogIconList2[i].Id)
                {
                    areEqual = false;
                    break;
                }
            }

            return areEqual;
        }

        public async Task<Id<Dog>> DogFromInitialStateFirstOrDefault(ICollection<DogModel> dogCollection)
        {
            // Icons are built and initialized here only to read their ids. Example: with dogs [A,
            // B], InitialDogId B gives B, an id not in the list gives A, Guid.Empty gives A, and
            // an empty collection gives null.
            var dogIconList = await BuildDogIconViewModels(dogCollection.ToList());

            var initialDogIcon = InitialDogId != Guid.Empty ?
                dogIconList.FirstOrDefault(f => f.Id.AsGuid.Equals(InitialDogId)) : dogIconList.FirstOrDefault();

            // Covers an InitialDogId that is set but not found among the dogs: the first dog is
            // used instead.
            var initialOrDefaultDogIcon = initialDogIcon ?? dogIconList.FirstOrDefault();
            return initialOrDefaultDogIcon?.Id;
        }

        /* This method only gets called when the last dog in DogIconViewModels gets removed. It cannot get the value
         * "DogIcons.Count == 0" from the code it gets called from, which is running in a background thread for some reason.
         * Because of this, tasks performed after this method get executed before this one is finished. */
        public void LastDogRemoved()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Clears the app-wide has-dogs flag and the current dog, then makes the
                // dog-loading flyout page the new root and resets navigation.
                _state.HasDogs = false;
                _currentDogService.InternallyChange(Maybe<Id<Dog>>.Nothing);
                await XamvvmCore.CurrentFactory.SetNewRootAndResetAsync<SideMenuDogLoadingFlyoutPageModel>(true);
            });
        }

        protected override void Dispose(bool disposing)
        {
            // Each icon is unsubscribed before the collection is cleared, while it can still be
            // enumerated.
            foreach (var dogIconViewModel in DogIcons)
            {
                dogIconViewModel.Unsubscribe();
            }

            DogIcons?.Clear();

            InitialDogId = default;

            _selectedDog = null;
            _selectedDogName = string.Empty;

            _messenger?.Unsubscribe<DogPhotoMessage>(this);
        }
    }
}
