/*
 * Backs the dog summary tab, which holds a distance panel and an activity panel and reloads both
 * for the current dog. A dog change, an activity message, the app becoming active with Tab1
 * showing, and pull-to-refresh all lead into RefreshEachPanel. That method runs the panels' loads
 * in parallel under one cancellation source. The source is kept in
 * _dogChangedCancellationTokenSource so that a newer refresh or a dog change can cancel an older
 * run, and IsBusy marks a run in flight. CurrentLoadingState follows connectivity on appearing or
 * retry, and is Loading while a dog change is being resolved.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.ViewModels.Summary;
using AlviVel.Mobile.UI.ViewModels.Summary.Activity;
using AlviVel.Mobile.UI.ViewModels.Summary.TotalDistance;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Summary
{
    public class SummaryPageModel : AlviVelPageModel, IPerformantTabChild, IPullToRefreshPageModel
    {
        /// <summary>
        /// Source of the refresh in flight, or null when none is running. Both RefreshEachPanel and
        /// HandleCurrentDogChanged read it so that either can cancel that run.
        /// </summary>
        private CancellationTokenSource _dogChangedCancellationTokenSource;
        private readonly IMessenger _messenger;
        private readonly ICurrentChanger<Dog> _currentDogService;

        private readonly IValvoLiodk _sdk;
        private readonly AlviVel.Mobile.Interfaces.Connections.Connectivity.IConnectivity _connectivity;
        private readonly ActivitySummaryPanelViewModel _activitySummaryPanelViewModel;
        private readonly DistanceSummaryPanelViewModel _distanceSummaryPanelViewModel;
        /// <summary>
        /// Stays Nothing until a dog change resolves a dog, and every refresh returns early while
        /// it is Nothing.
        /// </summary>
        private Maybe<Dog> _dog = Maybe<Dog>.Nothing;

        public SummaryPageModel(IValvoLiodk sdk,
                                IMessenger messenger,
                                ICurrentChanger<Dog> currentDogService,
                                ActivitySummaryPanelViewModel activitySummaryViewModel,
                                DistanceSummaryPanelViewModel distanceSummaryPanelViewModel,
                                AlviVel.Mobile.Interfaces.Connections.Connectivity.IConnectivity connectivity,
                                IPendingFetchUploadViewModel pendingFetchUploadViewModel,
                                IPullToRefreshStrategy pullToRefreshStrategy)
        {
            _sdk = sdk;
            _messenger = messenger;
            _currentDogService = currentDogService;
            _connectivity = connectivity;
            _activitySummaryPanelViewModel = activitySummaryViewModel;
            _distanceSummaryPanelViewModel = distanceSummaryPanelViewModel;
            PullToRefreshStrategy = pullToRefreshStrategy;

            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppLifecycleMessage);
            _messenger.Subscribe<ActivityMessage>(this, RefreshPage);
            _currentDogService.Register(this, HandleCurrentDogChanged);

            RefreshCommand = new BaseCommand(ExecuteRefreshCommand);

            RetryCommand = new BaseCommand(arg => TrySetLoadingState());

            SetupPanelCollection();

            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(MaybeConversions.ToMaybe<IPullToRefreshPageModel>(this));
        }

        public ICommand RetryCommand { get; set; }

        public override async void OnAppearing()
        {
            // The loading state is set from connectivity before the pending-upload check is
            // awaited, so it is updated without waiting on that check.
            TrySetLoadingState();
            await PendingFetchUploadViewModel.CheckCurrentState();
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only panels that implement IResettablePanel are reset when the page is left; the
            // other panels keep their data.
            ResetChildren();
        }

        public void TrySetLoadingState()
        {
            // Only connectivity decides the state here: connected gives Complete and disconnected
            // gives Failed. Loading is never set by this method.
            CurrentLoadingState = _connectivity.IsConnected ? LoadingState.Complete : LoadingState.Failed;
        }

        private void SetupPanelCollection()
        {
            PanelCollection = new ObservableCollection<ViewModels.Summary.SummaryPanelViewModel>();
            PanelCollection.Add(_distanceSummaryPanelViewModel);
            PanelCollection.Add(_activitySummaryPanelViewModel);
        }

        public ObservableCollection<ViewModels.Summary.SummaryPanelViewModel> PanelCollection
        {
            get => GetField<ObservableCollection<ViewModels.Summary.SummaryPanelViewModel>>();
            set => SetField(value);
        }

        private async Task ExecuteRefreshCommand(object arg)
        {
            // The flag is cleared once every panel's load has finished or failed, because
            // RefreshEachPanel catches exceptions from the loads. It is also cleared at once when
            // no dog is set yet.
            IsPullToRefreshing = true;
            await RefreshEachPanel(forceRefresh: true);
            IsPullToRefreshing = false;
        }

        public bool IsPullToRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Forces a refresh on every activity message. RefreshEachPanel catches exceptions from the
        /// panel loads, so those do not surface from this async void handler.
        /// </summary>
        private async void RefreshPage(object sender, ActivityMessage message) => await RefreshEachPanel(forceRefresh: true);

        private async Task HandleCurrentDogChanged(Maybe<Id<Dog>> currentDogId)
        {
            // Loading covers the dog lookup. The state becomes Complete before the panel refresh
            // starts, and each panel then shows its own loading state.
            CurrentLoadingState = LoadingState.Loading;

            // A refresh still running for the old dog is cancelled so that its panel loads can
            // stop.
            if (IsBusy)
            {
                _dogChangedCancellationTokenSource?.Cancel();
            }

            ResetChildren();

            // If the lookup finds no dog, _dog keeps its previous value, and the refresh below
            // reloads that dog.
            await currentDogId.Do(async dogId =>
            {
                Maybe<Dog> newLocalDog = await _sdk.Domain.Get<Dog>(dogId.AsGuid);
                if (newLocalDog.HasValue)
                {
                    _dog = newLocalDog;
                }
            });

            PanelCollection.ForEach(panel => panel.SetLoading());

            CurrentLoadingState = LoadingState.Complete;

            await RefreshEachPanel(forceRefresh: false);
        }

        private async void HandleAppLifecycleMessage(object sender, AppLifecycleMessage args)
        {
            // If we are coming from the background and this tab is currently open
            // update all relevant panels with the updated information.
            if (args.Result == AppLifecycleMessage.Status.Active
               && AlviVelApplication.CurrentTabTrackingService.CurrentDogTab == DogTabs.Tab1)
            {
                await RefreshEachPanel(forceRefresh: false);
            }
        }

        private void ResetChildren()
        {
            foreach (SummaryPanelViewModel panel in PanelCollection)
            {
                if (panel is IResettablePanel resettable)
                {
                    resettable.ResetPanel();
                }
            }
        }

        public async Task RefreshEachPanel(bool forceRefresh)
        {
            if (!_dog.HasValue)
            {
                return;
            }

            // Any earlier run is cancelled first. Its finally block then sees a different source
            // and leaves IsBusy and the field alone. Example: refresh A is running when B starts
            // and cancels A. If A's loads honour the token, A logs the cancellation at Info, and
            // only B clears IsBusy when it ends.
            _dogChangedCancellationTokenSource?.Cancel();
            var cancellationTokenSource = new CancellationTokenSource();
            Dog dog = _dog.Value;

            try
            {
                IsBusy = true;
                _dogChangedCancellationTokenSource = cancellationTokenSource;

                // All panels share one source and load in parallel. Awaiting WhenAll rethrows a
                // panel's exception only after every panel has finished.
                await Task.WhenAll(PanelCollection.Select(async panel =>
                {
                    await panel.InitialiseData(dog, forceRefresh, cancellationTokenSource);
                }));
            }
            catch (TaskCanceledException tce)
            {
                // TaskCanceledException derives from OperationCanceledException, so it is caught
                // first. Both are treated as expected and logged at Info rather than Error.
                L.Log(LogEntry.Info(this, LogData.Create(tce)));
            }
            catch (OperationCanceledException oce)
            {
                L.Log(LogEntry.Info(this, LogData.Create(oce)));
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
            finally
            {
                // Cleared after every outcome, unless a newer refresh has taken over, so a later
                // dog change does not cancel a finished refresh.
                if (_dogChangedCancellationTokenSource == cancellationTokenSource)
                {
                    IsBusy = false;
                    _dogChangedCancellationTokenSource = null;
                }
                // The source is disposed in every case. If this run still owned the field, the
                // field was set to null just above, so it never points at a disposed source.
                cancellationTokenSource.Dispose();
            }
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }

        public Services.UI.PullToRefresh.IPullToRefreshStrategy PullToRefreshStrategy { get; }
    }
}
