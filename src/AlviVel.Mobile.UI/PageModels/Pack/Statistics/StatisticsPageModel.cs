/*
 * Page model for the statistics tab that loads every panel concurrently while the pack area is
 * visible. A load can start from OnAppearing, from the inherited area-change handler, from the
 * retry and refresh commands, or from pull-to-refresh. Pull-to-refresh first resets the resettable
 * panels and invalidates the statistics cache. All of these paths share CurrentLoadingState.
 * LoadPageContent skips its work when that state is Complete and the cache reports complete, and
 * Hide returns the state to Loading so that the next appearance reloads.
 */
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels;
using AlviVel.Mobile.UI.Services.Pack;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.Services.UI.TabTracking;
using AlviVel.Xamvvm.Core;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics
{
    public class StatisticsPageModel : PackTabPageModel, IPullToRefreshPageModel
    {
        private readonly IConnectivity _connectivity;
        private readonly IStatisticsCache _statisticsCache;
        private readonly ICurrentTabTrackingService _activeTabTrackingService;

        public StatisticsPageModel(IConnectivity connectivity, IPullToRefreshStrategy pullToRefreshStrategy, IStatisticsPanelViewModelCollection statisticsPanelViewModelCollection, IStatisticsCache statisticsCache, IMessenger messenger, ICurrentTabTrackingService activeTabTrackingService) : base(messenger)
        {
            _connectivity = connectivity;
            _statisticsCache = statisticsCache;
            _activeTabTrackingService = activeTabTrackingService;
            PullToRefreshStrategy = pullToRefreshStrategy;
            // The constructor copies the panels into an observable collection once, so later
            // changes to the injected collection are not reflected here.
            PanelCollection = new ObservableCollection<IStatisticsPanelViewModel>(statisticsPanelViewModelCollection);
            RetryCommand = new BaseCommand(async obj => await LoadPageContent());
            // Refresh does the same as retry. Neither clears the cache, so when the state is
            // Complete and the cache is complete, both return without loading.
            RefreshCommand = new BaseCommand(async obj => await LoadPageContent());
            PullToRefreshCommand = new BaseCommand(async obj =>
            {
                // Setting Loading first is what gets past the early return in LoadPageContent,
                // which fires only on Complete.
                CurrentLoadingState = LoadingState.Loading;
                PullToRefreshStrategy.IsPullToRefreshing = true;
                ResetPanels();

                await _statisticsCache.Invalidate();
                await LoadPageContent();
            });

            // Starts in Loading so the first LoadPageContent call cannot take the early return.
            CurrentLoadingState = LoadingState.Loading;
        }

        private void ResetPanels()
        {
            // Only panels that implement IResettableStatisticsPanel are reset; other panels keep
            // their current data.
            foreach (IResettableStatisticsPanel panel in PanelCollection.OfType<IResettableStatisticsPanel>())
            {
                panel.Reset();
            }
        }

        public override async void OnAppearing()
        {
            // The base OnAppearing runs only after this awaited load finishes. When the current
            // area is not Pack, nothing loads.
            await LoadIfPackAreaVisible(_activeTabTrackingService.CurrentArea);
            base.OnAppearing();
        }

        public override void Hide()
        {
            // Resetting panels and state here means the next appearance reloads instead of
            // returning early on a Complete state.
            ResetPanels();
            CurrentLoadingState = LoadingState.Loading;
            base.Hide();
        }

        public override async Task LoadPageContent()
        {
            // Example: after a full load the state is Complete. If the cache also reports
            // complete, a second appearance returns here without touching the panels or the
            // refresh indicator.
            if (CurrentLoadingState == LoadingState.Complete && await _statisticsCache.StatisticsCacheIsComplete()) return;
            // When offline, CheckLocalBeforeCall has already set Failed. The panels are not
            // called, and only the refresh indicator is cleared.
            if (CheckLocalBeforeCall() == false)
            {
                PullToRefreshStrategy.IsPullToRefreshing = false;
                return;
            }

            try
            {
                // Each panel's LoadData starts immediately and the calls run concurrently. WhenAll
                // waits for every call, and an exception from any of them is logged below.
                Task[] calls = PanelCollection.Select(async panel =>
                {
                    await panel.LoadData();
                }).ToArray();

                await Task.WhenAll(calls);
            }
            catch (System.Exception exception)
            {
                L.Log(LogEntry.Error(this, LogData.Create(exception)));
            }
            finally
            {
                // Complete is set even when a panel threw, so the page-level state reports the
                // load as finished either way.
                CurrentLoadingState = LoadingState.Complete;
                PullToRefreshStrategy.IsPullToRefreshing = false;
            }
        }

        private bool CheckLocalBeforeCall()
        {
            // Sets the state as a side effect: Loading when connected, Failed when offline. The
            // returned bool just mirrors that result.
            CurrentLoadingState = _connectivity.IsConnected ? LoadingState.Loading : LoadingState.Failed;
            return CurrentLoadingState == LoadingState.Loading;
        }

        public IPullToRefreshStrategy PullToRefreshStrategy { get; }
        public LoadingState CurrentLoadingState { get => GetField<LoadingState>(); set => SetField(value); }
        public ObservableCollection<IStatisticsPanelViewModel> PanelCollection { get; }
        public ICommand RetryCommand { get; }
        public ICommand PullToRefreshCommand { get; }
    }
}
