/*
 * Keeps the dog dropdown's list and its selected dog in step with the dog facade, messenger
 * traffic and application state. Lists arrive by three paths: RefreshDogs pulls from the facade,
 * OnDogsFetched reacts to the facade's DogsFetched event, and the DogProfileMessage handler
 * patches the list directly. Every assignment to DogList re-checks the selection through its
 * setter, while in-place changes do not. Setting SelectedDog broadcasts either a selection change
 * or a profile update, depending on whether the dog's id changed. Removing the last dog resets
 * state and the navigation root, and Dispose unsubscribes the messenger handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Maybe;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.PageModels.Menu;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.LegacyIotHub;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Utilities;
using AlviVel.Sdk;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Common.Interfaces.Mapping;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    public class DogSelectorPageModel : AlviVelPageModel
    {
        readonly IDogFacade _dogFacade;
        readonly IMessenger _messenger;
        readonly IValvoLiodk _sdk;
        readonly IAsyncReadableRepository<AlviVel.Common.Domain.Dog> _domainDogRepository;
        readonly IApplicationState _state;
        readonly ILogger _logger;

        /// <summary>
        /// Guards RefreshDogs against overlap: set on entry and cleared in finally, so a second
        /// caller polls every 100 ms until it clears and then returns without fetching.
        /// </summary>
        bool _isRefreshDogsRunning;
        /// <summary>
        /// Backing field for SelectedDog; outside Dispose it is only written through the
        /// SelectedDog setter.
        /// </summary>
        Dog _selectedDog;

        /// <summary>
        /// Raised only when the selection moves to a non-null dog with a different id.
        /// </summary>
        public event EventHandler DogSelected;

        //Dog list used for display on the dropdown list
        public FastObservableCollection<Dog> DogList { 
            get => GetField<FastObservableCollection<Dog>>();

            // After storing the list, the selection is re-checked: with no current dog, pick the
            // InitialDogId match or the first dog; with a current dog missing from the new list,
            // pick again the same way.
            set {
                SetField(value);

                if (value == null || value.Count == 0)
                {
                    if (SelectedDog != null)
                    {
                        SelectedDog = null;
                    }
                }

                if (SelectedDog == null)
                {
                    if (value != null)
                    {
                        // Example: InitialDogId is B and the list is [A, B], so B is picked; if B
                        // is absent, A is picked; if the list is empty, null is returned and
                        // ignored.
                        SelectedDog = DogFromInitialStateFirstOrDefault(value);
                    }

                    return;
                }
                else if (DogList.FirstOrDefault(d => d.Id == SelectedDog.Id) == null)
                {
                    SelectedDog = DogFromInitialStateFirstOrDefault(value);
                    return;
                }
            }
        }

        public Guid InitialDogId { get; set; }

        public Dog SelectedDog
        {
            get => _selectedDog;
            // A null value falls into the first branch and is stopped by the null check, so the
            // field keeps its current dog.
            set
            {
                //If there is no dog, select dog that has been passed
                if (_selectedDog  == null || !(_selectedDog.Id == value?.Id))
                {
                    if (value != null) //Hack to stop NPE on DogSelected
                    {
                        SetField(ref _selectedDog, value);
                        _messenger.Send(new DogSelectedMessage(value));
                        DogSelected?.Invoke(this, EventArgs.Empty);
                    }
                }
                else if (_selectedDog.Id == value?.Id)
                {
                    // Same id: replace only when the incoming copy is not older, and announce it
                    // as UpdatedFromServer without raising DogSelected.
                    if (_selectedDog.LastModified <= value?.LastModified)
                    {
                        SetField(ref _selectedDog, value);
                        _messenger.Send(new DogProfileMessage(value, DogProfileMessage.Status.UpdatedFromServer));
                    }
                }

            }
        }

        public DogSelectorPageModel(
            IDogFacade dogFacade,
            IMessenger messenger,
            IConnectivity connectivity,
            ILogger logger,
            IAlertDialogs alertDialogs,
            IApplicationState state,
            IValvoLiodk sdk,
            IAsyncReadableRepository<AlviVel.Common.Domain.Dog> domainDogRepository,
            ITimeNow timeNow,
            IAlviVelDatabase alviVelDatabase,
            ISQLiteProvider sqlLiteProvider,
            ILegacyIoTHubUploader legacyIoTHubUploader,
            IMap mapper) : base(connectivity, logger, alertDialogs, timeNow, alviVelDatabase, sqlLiteProvider, legacyIoTHubUploader, mapper)
        {
            _dogFacade = dogFacade;
            _messenger = messenger;
            _sdk = sdk;
            _domainDogRepository = domainDogRepository;
            // Captured once at construction; it decides which dog is picked first when a list
            // arrives with no selection.
            InitialDogId = state.SelectedDogId;
            _state = state;
            // Goes through the setter with an empty list, so no dog is selected yet.
            DogList = new FastObservableCollection<Dog>();
            _logger = logger;

            _dogFacade.DogsFetched += OnDogsFetched;

            // Each subscription here is removed again in Dispose.
            _messenger.Subscribe<DogPhotoMessage>(this, HandleDogPhotoMessage);
            _messenger.Subscribe<RequestDogChangeMessage>(this, HandleRequestDogChangeMessage);
            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppLifecycleMessage);
            _messenger.Subscribe<DogProfileMessage>(this, HandleDogProfileMessage);
        }

        /// <summary>
        /// async void handler; RefreshDogs catches and logs its own failures.
        /// </summary>
        public async void HandleDogPhotoMessage(object sender, DogPhotoMessage message)
        {
            await RefreshDogs(true);
        }

        public async void HandleAppLifecycleMessage(object sender, AppLifecycleMessage message)
        {
            // Only the Ready status triggers a refresh.
            if (message.Result == AppLifecycleMessage.Status.Ready)
            {
                await RefreshDogs(true);
            }
        }

        public void HandleRequestDogChangeMessage(object sender, RequestDogChangeMessage message)
        {
            // An id not in DogList yields null, which the setter ignores, so the selection stays.
            SelectedDog = DogList.FirstOrDefault(d => d.Id.Equals(message.DogId));
        }

        async void HandleDogProfileMessage(object sender, DogProfileMessage message)
        {
            switch (message.Result)
            {
                case DogProfileMessage.Status.Done:
                    try
                    {
                        // Unforced refresh: the list is replaced only if the facade returns
                        // non-empty data that differs; the message's dog is then selected either
                        // way.
                        await RefreshDogs();
                        SelectedDog = message.Dog;
                    }
                    catch (Exception e)
                    {
                        L.Log(LogEntry.Warn(this, LogData.Create(e, "Problem after DogProfileMessage.Status.Done")));
                    }
                    break;

                case DogProfileMessage.Status.Changed:
                case DogProfileMessage.Status.Shared:
                case DogProfileMessage.Status.Paired:
                case DogProfileMessage.Status.Detached:
                    try
                    {
                        // Leaves the switch without refreshing when nothing is selected.
                        if (SelectedDog == null) break;
                        await RefreshDogs(true);
                    }
                    catch (Exception e)
                    {
                        L.Log(LogEntry.Warn(this, LogData.Create(e, "Problem after DogProfileMessage.Status.Paired/Shared/Changed")));
                    }
                    break;

                case DogProfileMessage.Status.Created:
                    try
                    {
                        //Add new dog to observable list if not already in the list
                        if (!DogList.Any(f => f.Id == message.Dog.Id))
                        {
                            // New dogs go to the top of the dropdown.
                            DogList.Insert(0, message.Dog);
                        }

                        // Reassigning a new collection runs the DogList setter so selection is
                        // re-checked and bindings see a new instance.
                        DogList = new FastObservableCollection<Dog>(DogList);
                        SelectedDog = message.Dog;
                    }
                    catch (Exception e)
                    {
                        L.Log(LogEntry.Warn(this, LogData.Create(e, "Problem after DogProfileMessage.Status.Created")));
                    }
                    break;

                case DogProfileMessage.Status.Removed:
                    try
                    {
                        //Reset the selected dog first
                        if (SelectedDog.Id == message.Dog?.Id)
                        {
                            SelectedDog = null;
                            DogList.Remove(message.Dog);
                        }

                        // When the list is empty, state and navigation are reset before the forced
                        // refresh.
                        if (DogList?.Count == 0)
                        {
                            LastDogRemoved();
                        }                     
                        
                        await RefreshDogs(true);
                    }
                    catch (Exception e)
                    {
                        L.Log(LogEntry.Warn(this, LogData.Create(e, "Problem after DogProfileMessage.Status.Removed")));
                    }
                    break;

            }
        }

        public async Task RefreshDogs(bool force = false, bool pullToRefresh = false)
        {
            if (_isRefreshDogsRunning)
            {
                while (_isRefreshDogsRunning)
                {
                    await Task.Delay(100);
                }

                return;
            }

            try
            {
                _isRefreshDogsRunning = true;
                var data = await _dogFacade.Get();

                // Forced calls always replace the list; otherwise an empty facade result never
                // clears it, and equal data per AreEqual is left alone.
                if (force || (data.Any() && !AreEqual(DogList.ToList(), data.ToList())))
                {
                    DogList = new FastObservableCollection<Dog>(data);
                }

                // Occurrence sync runs only on pull-to-refresh and only with a dog selected.
                if (SelectedDog?.Id != null && pullToRefresh) await SyncOccurrences();
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
            finally
            {
                _isRefreshDogsRunning = false;
            }
        }


        /// <summary>
        /// Completion callback handed to StartSynchroniseAllDogs; it only logs.
        /// </summary>
        void Callback(IAsyncResult obj)
        {
            L.Log(LogEntry.Debug(this, LogData.Create("Background sync of occurrence after refresh completed.", obj)));
        }

        async void OnDogsFetched(object sender, DogsFetchedEventArgs eventArgs)
        {
            
            var dogs = eventArgs.Dogs;

            if (DogList == null)
            {
                // A null list is rebuilt through the setter, which also picks a selection.
                DogList = new FastObservableCollection<Dog>(dogs);
            }
            else if (!AreEqual(dogs, DogList))
            {
                // Reset changes contents in place, so the DogList setter does not run; the
                // selection is fixed up below instead.
                DogList.Reset(dogs);

                //Clear the selected dog if it is no longer among the fetched dogs
                if (!dogs.Any(ud => ud.Id.Equals(SelectedDog?.Id)))
                {
                    SelectedDog = null;
                }

                try
                {
                    await SyncOccurrences();
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e)));
                }

                if (DogList.Any())
                {
                    // Prefers the same dog from the fetched list, whose newer copy the setter
                    // accepts by id and LastModified; otherwise falls back to InitialDogId or the
                    // first dog.
                    SelectedDog = DogList.FirstOrDefault(dog => dog.Id == SelectedDog?.Id) ?? DogFromInitialStateFirstOrDefault(DogList);
                }
            }
        }

        /// <summary>
        /// Starts the all-dogs sync first, then loads the selected dog's domain record and syncs
        /// its occurrences; a missing record or no selection ends after the first step.
        /// </summary>
        async Task SyncOccurrences()
        {
            await _sdk.DataSync.StartSynchroniseAllDogs(Callback);

            if (SelectedDog?.Id == null) return;
            var dog = await _domainDogRepository.FindById(SelectedDog.Id);
            if (!dog.HasValue) return;
            await _sdk.DataSync.SynchroniseDogOccurrences(dog.Value);
        }

        /// <summary>
        /// Materialises both sequences and defers to the list overload.
        /// </summary>
        public bool AreEqual(IEnumerable<Dog> list1, IEnumerable<Dog> list2)
        {
            return AreEqual(list1.ToList(), list2.ToList());
        }

        /// <summary>
        /// Order-sensitive pairwise comparison on Id, LastModified, ProfilePhotoId and Name.
        /// Example: [A, B] against [B, A] is unequal, and [A] against a copy of A with a new name
        /// is unequal; two nulls are equal, one null is not.
        /// </summary>
        public bool AreEqual(List<Dog> list1, List<Dog> list2)
        {
            if (list1 is null && list2 is null)
            {
                return true;
            }
            else if (list1 is null || list2 is null)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            // Stays true, meaning equal, unless some pair differs.
            var abort = true;
            for (var i = 0; i < list2.Count; i++)
            {
                if (list1[i].Id != list2[i].Id)
                {
                    abort = false;
                    break;
                }

                if (list1[i].Id == list2[i].Id && list1[i].LastModified != list2[i].LastModified)
                {
                    abort = false;
                    break;
                }

                if (list1[i].Id == list2[i].Id && list1[i].ProfilePhotoId != list2[i].ProfilePhotoId)
                {
                    abort = false;
                    break;
                }

                if (list1[i].Id == list2[i].Id && list1[i].Name != list2[i].Name)
                {
                    abort = false;
                    break;
                }            
            }

            return abort;
        }

        /// <summary>
        /// Falls back to the first dog when InitialDogId is empty or not found; returns null only
        /// for an empty collection.
        /// </summary>
        public Dog DogFromInitialStateFirstOrDefault(ICollection<Dog> dogCollection)
        {
            var dc = dogCollection.ToList();
            var dog = InitialDogId != Guid.Empty ? dc.FirstOrDefault(f => f.Id == InitialDogId) : dc.FirstOrDefault();

            if (dog is null) dog = dc.FirstOrDefault();

            return dog;
        }

        public void LastDogRemoved()
        {
            // State and root navigation are changed on the UI thread; the call returns before that
            // work runs.
            Device.BeginInvokeOnMainThread(async () =>
            {
                _state.HasDogs = false;
                _state.SelectedDogId = Guid.Empty;
                await XamvvmCore.CurrentFactory.SetNewRootAndResetAsync<SideMenuDogLoadingNavigationPageModel>();
            });

        }

        /// <summary>
        /// Clears the list and selection and drops all four messenger subscriptions.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DogList?.Clear();
            InitialDogId = default;
            _selectedDog = null;
            _messenger?.Unsubscribe<DogPhotoMessage>(this);
            _messenger?.Unsubscribe<RequestDogChangeMessage>(this);
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<DogProfileMessage>(this);
        }
    }
}
