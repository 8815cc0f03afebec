/*
 * Drives the activity summary panel, which shows a dog's best day and average day over a chosen
 * period. InitialiseData stores the dog and a dog-changed cancellation source owned by the caller,
 * can clear the activity-days cache, and then calls UpdateSources; the tab and filter commands
 * also call UpdateSources. UpdateSources cancels any load still running, fetches the days in range
 * once, and then loads the best-day and the average-day views one after the other. Between steps
 * it checks both its own token and the dog-changed token. Loading, busy and server-error flags are
 * exposed for binding.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Filters;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;
using AlviVel.Mobile.UI.ViewModels.Activity;
using AlviVel.Mobile.UI.Views.Library.Filter;
using AlviVel.Xamvvm.Core;
using App = Xamarin.Forms.Application;
using Dog = AlviVel.Common.Domain.Dog;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;

namespace AlviVel.Mobile.UI.ViewModels.Summary.Activity
{
    public class ActivitySummaryPanelViewModel : SummaryPanelViewModel
    {
        private readonly ILogger _logger;
        private readonly AlviVel.Common.Interfaces.Mapping.IMap _mapper;
        private readonly IDaysInRangeService _daysInRangeService;
        private readonly IBestDayService _bestDayService;
        private readonly IAverageDayService _averageDayService;
        private readonly IMessenger _messenger;
        private readonly IDataFilterBuilder _dataFilterBuilder;
        /// <summary>
        /// Cleared before loading when InitialiseData is asked to force a refresh.
        /// </summary>
        private readonly IAllActivityDaysCache _activityDaysCache;

        /// <summary>
        /// The best-day tab offers all four periods, while the average-day tab leaves out all-time.
        /// ChangeTabCommand swaps these lists into FilterItems.
        /// </summary>
        private List<FilterItem> _averageFilterItems;
        private List<FilterItem> _bestFilterItems;

        /// <summary>
        /// A filter's Value is the number of previous days to include.
        /// </summary>
        private readonly FilterItem _7dayFilter = new FilterItem()
        {
            Display = string.Format(SummaryResources.ActivityPanelTabFilterNDays, 7),
            Value = 7
        };

        private readonly FilterItem _30DayFilter = new FilterItem()
        {
            Display = string.Format(SummaryResources.ActivityPanelTabFilterNDays, 30),
            Value = 30
        };

        private readonly FilterItem _365DayFilter = new FilterItem()
        {
            Display = string.Format(SummaryResources.ActivityPanelTabFilterNDays, 365),
            Value = 365
        };

        /// <summary>
        /// A null Value is turned into Nothing by UpdateSources, so the data filter is built
        /// without a day limit.
        /// </summary>
        private readonly FilterItem _ofAllTimeDayFilter = new FilterItem()
        {
            Display = SummaryResources.ActivityPanelTabFilterOfAllTime,
            Value = null
        };

        public ActivitySummaryPanelViewModel(ILogger logger,
            AlviVel.Common.Interfaces.Mapping.IMap mapper,
            IDataFilterBuilder dataFilterBuilder,
            IDaysInRangeService daysInRangeService,
            IBestDayService bestDayService,
            IAverageDayService averageDayService,
            IMessenger messenger,
            IAllActivityDaysCache activityDaysCache)
        {
            _logger = logger;
            _mapper = mapper;
            _dataFilterBuilder = dataFilterBuilder;
            _daysInRangeService = daysInRangeService;
            _bestDayService = bestDayService;
            _averageDayService = averageDayService;
            _messenger = messenger;
            _activityDaysCache = activityDaysCache;

            _bestFilterItems = new List<FilterItem>() { _7dayFilter, _30DayFilter, _365DayFilter, _ofAllTimeDayFilter };
            _averageFilterItems = new List<FilterItem>() { _7dayFilter, _30DayFilter, _365DayFilter };

            // A subscriber change resets the period to seven days through
            // HandleAppLifeCycleMessage.
            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppLifeCycleMessage);

            // Seven days is the default, and it is set before the tab command runs so the all-time
            // check has a value to compare.
            SelectedFilterItem = _7dayFilter;

            ChangeTabCommand = new BaseCommand(arg =>
            {
                // The argument is parsed from its ToString text, so both the enum value and its
                // name work. Any argument that does not parse is ignored.
                if (Enum.TryParse(arg?.ToString(), out ActivitySummaryTab activitySummaryTab))
                {
                    CurrentActiveTab = activitySummaryTab;

                    if (activitySummaryTab == ActivitySummaryTab.BestDay)
                    {
                        FilterItems = _bestFilterItems;
                    }
                    else if (activitySummaryTab == ActivitySummaryTab.AverageDay)
                    {
                        // Switching to the average tab while all-time is selected falls back to
                        // 365 days and reloads. The reload is not awaited, and it does nothing
                        // until a dog has been set.
                        if (SelectedFilterItem == _ofAllTimeDayFilter)
                        {
                            SelectedFilterItem = _365DayFilter;
                            UpdateSources();
                        }

                        FilterItems = _averageFilterItems;
                    }
                }
            });
            // Runs the tab logic once so CurrentActiveTab and FilterItems start on the best-day
            // tab; this branch starts no load.
            ChangeTabCommand.Execute(ActivitySummaryTab.BestDay);

            SelectedFilterChangedCommand = new BaseCommand(obj =>
            {
                // Arguments that are not a FilterItem, including null, are ignored.
                if ((obj as FilterItem) is FilterItem filterItem)
                {
                    SelectedFilterItem = filterItem;
                    UpdateSources();
                }
            });
        }

        /// <summary>
        /// Only changes the selection; no reload starts from here.
        /// </summary>
        private void HandleAppLifeCycleMessage(object sender, AppLifecycleMessage message)
        {
            if (message.Result == AppLifecycleMessage.Status.SubscriberChanged)
            {
                SelectedFilterItem = _7dayFilter;
            }
        }

        public IEnumerable<FilterItem> FilterItems
        {
            get => GetField<IEnumerable<FilterItem>>();
            set => SetField(value);
        }

        public FilterItem SelectedFilterItem
        {
            get => GetField<FilterItem>();
            set => SetField(value);
        }

        public ICommand SelectedFilterChangedCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Replaced on each UpdateSources call, so cancelling it stops only the most recent filter
        /// load.
        /// </summary>
        private CancellationTokenSource _filterChangedCancellationTokenSource;
        /// <summary>
        /// Supplied by InitialiseData and read by both loaders; this class never cancels or
        /// disposes it.
        /// </summary>
        private CancellationTokenSource _dogChangedCancellationTokenSource;
        /// <summary>
        /// Stays Nothing until InitialiseData runs, so UpdateSources does nothing before then.
        /// </summary>
        private Maybe<Dog> _currentDogMaybe = Maybe<Dog>.Nothing;

        private async Task UpdateSources()
        {
            if (!_currentDogMaybe.HasValue)
                return;

            CancellationTokenSource cancellationTokenSource = null;
            try
            {
                // A load that is still running is cancelled before the new one starts. That load
                // sees the cancellation at its next token check or inside its graph load.
                if (IsBusy)
                    _filterChangedCancellationTokenSource?.Cancel();

                IsBusy = true;

                // The selected day count, such as 30, or Nothing for the all-time filter.
                var numberOfDaysPreviousMaybe = (SelectedFilterItem?.Value as int?).ToMaybe() ?? Maybe<int>.Nothing;

                cancellationTokenSource = new CancellationTokenSource();
                // Storing the new source lets the finally block tell whether a later call has
                // replaced this one.
                _filterChangedCancellationTokenSource = cancellationTokenSource;
                await UpdateSourcesInner(numberOfDaysPreviousMaybe, cancellationTokenSource.Token);
            }
            catch (OperationCanceledException operationCancelledException)
            {
                // Cancellation is expected when a newer filter change overtakes a load, so it is
                // logged as info rather than as an error.
                _logger.Log(LogEntry.Info(this, LogData.Create(operationCancelledException)));
            }
            catch (Exception exception)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(exception)));
            }
            finally
            {
                // Only the latest call clears IsBusy and the shared field. For example, if a
                // 365-day load overtakes a 30-day load, the 30-day call skips this branch and the
                // flag stays set until the 365-day call finishes.
                if (_filterChangedCancellationTokenSource == cancellationTokenSource)
                {
                    IsBusy = false;
                    _filterChangedCancellationTokenSource = null;
                }
                // Each call disposes its own source, whether or not a later call replaced it.
                cancellationTokenSource?.Dispose();
            }
        }

        private async Task UpdateSourcesInner(Maybe<int> numberOfPreviousDaysMaybe, CancellationToken cancellationToken)
        {
            _logger.Log(LogEntry.Info(this, LogData.Create($"Getting source for {(numberOfPreviousDaysMaybe.HasValue ? numberOfPreviousDaysMaybe.Value.ToString() : "all")} days previous")));

            // Both spinners show while the days are fetched.
            IsAverageDayLoading
                = IsBestDayLoading
                = true;

            var dataFilter = _dataFilterBuilder.Build(_currentDogMaybe.Value, numberOfPreviousDaysMaybe);
            // The days are fetched once and given to both loaders, so the best-day and average-day
            // views cover the same period.
            var daysResult = await _daysInRangeService.Get(_currentDogMaybe.Value, dataFilter);
            if (daysResult.Succeeded)
            {
                DisplayServerError = false;

                var days = daysResult.Data.Value;

                // Best day is loaded fully, including its graph, before average day starts.
                await LoadBest(numberOfPreviousDaysMaybe, days, _currentDogMaybe.Value, cancellationToken);
                await LoadAverage(numberOfPreviousDaysMaybe, days, _currentDogMaybe.Value, cancellationToken);
            }
            else
            {
                // On failure both loading flags are cleared so the panel shows the error instead
                // of spinners.
                DisplayServerError = true;
                IsAverageDayLoading = IsBestDayLoading = false;
            }
        }

        private async Task LoadBest(Maybe<int> numberOfPreviousDaysMaybe, IEnumerable<ActivityDay> days, Dog dog, CancellationToken cancellationToken)
        {
#pragma warning disable 4014
            // Skips the whole load if this filter load or the dog has been cancelled since the
            // days were fetched.
            if (!cancellationToken.IsCancellationRequested && !_dogChangedCancellationTokenSource.IsCancellationRequested)
            {
                BestDayActivityViewSource = await _bestDayService.GetActivityDayViewSource(days, _currentDogMaybe.Value);

                // The summary is ready, so its spinner clears before the graph blocks load.
                IsBestDayLoading = false;

                if (!cancellationToken.IsCancellationRequested && !_dogChangedCancellationTokenSource.IsCancellationRequested)
                {

                    // Graph blocks are requested only when the view source reports data in the
                    // time range.
                    if (BestDayActivityViewSource.HasDataInTimeRange)
                    {
                        // The token is passed on so the graph load can stop when the filter
                        // changes.
                        await BestDayActivityViewSource.LoadActivityGraphData(async () => await _bestDayService.GetActivityBlocksForGraph(BestDayActivityViewSource.Day, dog), cancellationToken);
                    }

                }
                else
                    _logger.Log(LogEntry.Info(this, LogData.Create($"Best day activity block retrieval action cancelled for {(numberOfPreviousDaysMaybe.HasValue ? numberOfPreviousDaysMaybe.Value.ToString() : "all")} days.")));
            }
            else
                _logger.Log(LogEntry.Info(this, LogData.Create($"Best day retrieval action cancelled for {(numberOfPreviousDaysMaybe.HasValue ? numberOfPreviousDaysMaybe.Value.ToString() : "all")} days.")));
#pragma warning restore 4014
        }

        private async Task LoadAverage(Maybe<int> numberOfPreviousDaysMaybe, IEnumerable<ActivityDay> days, Dog dog, CancellationToken cancellationToken)
        {
#pragma warning disable 4014
            // Same cancellation checks as LoadBest; it runs only after LoadBest has finished.
            if (!cancellationToken.IsCancellationRequested && !_dogChangedCancellationTokenSource.IsCancellationRequested)
            {
                AverageDayActivityViewSource = await _averageDayService.GetActivityDayViewSource(days, _currentDogMaybe.Value);

                IsAverageDayLoading = false;

                if (!cancellationToken.IsCancellationRequested && !_dogChangedCancellationTokenSource.IsCancellationRequested)
                {
                    // Unlike best day, the graph is built from all the fetched days, and it is
                    // requested without checking for data in range.
                    await AverageDayActivityViewSource.LoadActivityGraphData(() => _averageDayService.GetActivityBlocksForGraph(days, dog), cancellationToken);

                }
                else
                    _logger.Log(LogEntry.Info(this, LogData.Create($"Average day activity block retrieval action cancelled for {(numberOfPreviousDaysMaybe.HasValue ? numberOfPreviousDaysMaybe.Value.ToString() : "all")} days.")));
            }
            else
                _logger.Log(LogEntry.Info(this, LogData.Create($"Average day retrieval action cancelled for {(numberOfPreviousDaysMaybe.HasValue ? numberOfPreviousDaysMaybe.Value.ToString() : "all")} days.")));
#pragma warning restore 4014
        }

        /// <summary>
        /// Lets the panel's owner show both spinners before data loading starts.
        /// </summary>
        public override void SetLoading()
        {
            IsAverageDayLoading = IsBestDayLoading = true;
        }

        /// <summary>
        /// Replaces the stored dog and dog-changed source on every call; forceRefresh clears the
        /// cache before UpdateSources fetches the days.
        /// </summary>
        public override async Task InitialiseData(Dog dog, bool forceRefresh, CancellationTokenSource dogChangedCancellationTokenSource)
        {
            _dogChangedCancellationTokenSource = dogChangedCancellationTokenSource;
            _currentDogMaybe = dog.ToMaybe();

            if (forceRefresh)
                await _activityDaysCache.Invalidate();

            await UpdateSources();
        }

        public bool IsBusy
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// The two selection flags are derived from this value, so the setter raises changes for
        /// them as well.
        /// </summary>
        public ActivitySummaryTab CurrentActiveTab
        {
            get => GetField<ActivitySummaryTab>();
            set
            {
                SetField(value);
                OnPropertyChanged(nameof(BestDayIsSelected));
                OnPropertyChanged(nameof(AverageDayIsSelected));
            }
        }

        public bool IsBestDayLoading
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ActivityDayViewSource<ActivityDay> BestDayActivityViewSource
        {
            get => GetField<ActivityDayViewSource<ActivityDay>>();
            set => SetField(value);
        }

        public bool IsAverageDayLoading
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool DisplayServerError
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ActivityDayViewSource<IEnumerable<ActivityDay>> AverageDayActivityViewSource
        {
            get => GetField<ActivityDayViewSource<IEnumerable<ActivityDay>>>();
            set => SetField(value);
        }

        public ICommand ChangeTabCommand { get; set; }
        public bool BestDayIsSelected => CurrentActiveTab == ActivitySummaryTab.BestDay;
        public bool AverageDayIsSelected => CurrentActiveTab == ActivitySummaryTab.AverageDay;
        public override string AutomationId => "SummaryActivityPanel";
    }
}
