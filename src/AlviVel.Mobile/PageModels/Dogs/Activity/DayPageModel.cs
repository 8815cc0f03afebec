/*
 * Drives the day view of one dog's activity for a single date: summary totals, a goal progress
 * ring, distance from step counts and a scrubbable graph of cumulative values. The constructor
 * stores the day, binds the totals and subscribes to facade events and messenger messages; the
 * handlers change the selected dog or the day and then reload the day, its step blocks and its
 * activity blocks in that order, because the later loads read _day and _dtoDog. Activity-block
 * events rebuild a cache of ten-minute blocks with running totals, which SelectedMinute reads to
 * show values at a chosen minute, and step-block events drive the distance bindings. The dog's
 * time zone is cached in _dogTimeZone and cleared whenever the selected dog changes, and Dispose
 * detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Algorithms;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Facades.Activity;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.PageModels.Monitor;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.Messages;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using AlviVel.Mobile.Views;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using Brand = AlviVel.Mobile.Theme.Brand;
using DogDto = AlviVel.Common.Legacy.DTO.Dog;
using DogsRes = AlviVel.Mobile.Resources.DogsResources;
using CommonRes = AlviVel.Mobile.Resources.CommonResources;

namespace AlviVel.Mobile.PageModels.Dogs.Activity
{
    public class DayPageModel : HistoryBasePageModel, ITouchableGraph
    {
        /// <summary>
        /// True until LoadActivityBlocksForDay first gets through its try block; the sync modal can
        /// only be offered while this is true.
        /// </summary>
        private bool _firstLoad;
        private ActivityDay _day;
        /// <summary>
        /// Static, so the cached messages are shared by every instance; entries are only ever added
        /// here, keyed by dog id, day, message category and culture.
        /// </summary>
        private static readonly Dictionary<string, string> MotivationalMessages = new Dictionary<string, string>();
        /// <summary>
        /// -1 means no minute is selected on the graph.
        /// </summary>
        private int _selectedMinute;
        private DogDto _dtoDog;
        private bool _isOxyPlotPanning;
        /// <summary>
        /// Filled lazily by SelectedDogTimeZone and set back to null whenever the selected dog
        /// changes, so the next read resolves the new dog's zone.
        /// </summary>
        private TimeZoneInfo _dogTimeZone;
        /// <summary>
        /// Taken once from the day passed to the constructor, false when that day is null, and
        /// never changed afterwards.
        /// </summary>
        private readonly bool _needsSync;
        private readonly IMotivaltionalMessages _motivationalMessages;
        private readonly ICultureAccessor _cultureAccessor;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly IMap _mapper;

        /// <summary>
        /// With a null day BindData returns at once and DefaultDate yields an empty string.
        /// </summary>
        public DayPageModel()
            : this(null, null, null)
        {
        }

        public DayPageModel(Dog dog, ActivityDay activityDay)
            : this(dog, activityDay, null)
        {
        }

        /// <summary>
        /// Resolves every service from the IoC container and delegates to the full constructor.
        /// </summary>
        public DayPageModel(Dog dog, ActivityDay activityDay, FastObservableCollection<Dog> dogList)
            : this(dog,
                activityDay,
                dogList,
                AlviVelIoC.Resolve<IApplicationState>(),
                AlviVelIoC.Resolve<IAlviVelApiService>(),
                AlviVelIoC.Resolve<IActivityDataFacade>(),
                AlviVelIoC.Resolve<IDogFacade>(),
                AlviVelIoC.Resolve<IMessenger>(),
                AlviVelIoC.Resolve<IMotivaltionalMessages>(),
                AlviVelIoC.Resolve<ICultureAccessor>(),
                AlviVelIoC.Resolve<ITimeNow>(),
                AlviVelIoC.Resolve<ILocalisedDateTimeProvider>(),
                AlviVelIoC.Resolve<ITimeZoneProvider>(),
                AlviVelIoC.Resolve<IPlatformTimeZone>(),
                AlviVelIoC.Resolve<IMap>())
        {
        }

        public DayPageModel(Dog dog, ActivityDay activityDay, FastObservableCollection<Dog> dogList, IApplicationState state, IAlviVelApiService service, IActivityDataFacade activityDataFacade, IDogFacade dogFacade, IMessenger messenger, IMotivaltionalMessages motivationalMessages, ICultureAccessor cultureAccessor, ITimeNow dateTimeService, ILocalisedDateTimeProvider dateTimeProvider, ITimeZoneProvider timeZoneProvider, IPlatformTimeZone platformTimezone, IMap mapper)
            : base(state, service, activityDataFacade, dogFacade, messenger, dateTimeService, dateTimeProvider, timeZoneProvider)
        {
            _firstLoad = true;
            _selectedMinute = -1;
            _platformTimeZone = platformTimezone;
            _motivationalMessages = motivationalMessages;
            _timeZoneProvider = timeZoneProvider;
            _cultureAccessor = cultureAccessor;
            _mapper = mapper;

            // The day goes through OverrideUserGoalIfActivityIsToday here, as it does on most
            // later loads.
            _day = OverrideUserGoalIfActivityIsToday(activityDay, dog);
            _needsSync = _day != null && _day.NeedsSync;
            RefreshCommand = BaseCommand.FromTask(f => RefreshActivityDay(true));
            // DefaultDate reads _day, so the day has to be assigned before this line.
            ActivityDate = DefaultDate();
            ActivityBlocks = new List<ActivityBlock>();
            CachedCumulativeActivityBlocks = new List<ActivityBlockIncludingCumulativeDayValues>();
            // Must come before BindData, since BindMotivationalMessage reads the selected dog's Id
            // and the dog's time zone.
            SharedDogSelectorPageModel.SelectedDog = dog;
            BindData();
            IsRefreshEnabled = true;
            // A null dog or monitor makes the lifted comparison false and selects calories only; a
            // V2 or later monitor shows a "---" placeholder until step blocks arrive.
            if (dog?.Monitor?.ModelVersion >= AlviVel.Common.Shared.Enums.MonitorModelVersion.V2)
            {
                CaloriesAndDistance = true;
                DistanceValue = "---";
            }
            else
            {
                CaloriesOnly = true;
            }

            _dtoDog = dog != null ? GetDtoDogFromDogList(dog) : null;

            // Each subscription here is removed again in Dispose.
            _activityDataFacade.ActivityDataUpdateEvent += OnAggregatedActivityDataUpdated;
            _activityDataFacade.BlockDataUpdated += OnActivityBlockOrStepBlockDataUpdated;
            _messenger.Subscribe<ActivityDayDataResult>(this, HandleActivityDayDataResult);
            _messenger.Subscribe<OxyPlotMessage>(this, HandleOxyPlotStatusMessage);
            _messenger.Subscribe<DogGoalMessage>(this, HandleDogGoalChanged);
            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppResume);
            _messenger.Subscribe<MonitorResultMessage>(this, HandleMonitorUpdateMessage);
            _messenger.Subscribe<DogSelectedMessage>(this, HandleDogSelectedMessage);
            _messenger.Subscribe<PopDogActivityDayPageMessage>(this, HandlePopDogActivityDayPageMessage);

            // The shared dog list is replaced only when a list is supplied.
            if (dogList != null)
                SharedDogSelectorPageModel.DogList = dogList;
        }

        public async Task UpdateSelectedDog()
        {
            // IsBusy keeps a second call out while the first is still inside its initial delay.
            if (IsBusy || SharedDogSelectorPageModel.SelectedDog == null)
                return;

            IsRefreshing = true;

            IsBusy = true;
            try
            {
                var selectedDog = SharedDogSelectorPageModel.SelectedDog;

                await Task.Delay(200); // Allow chance for OxyPlot or Dog carousel to be dismissed...
                // The busy flags are cleared before the second wait, so a newer selection can
                // start its own call; once this wait ends, the check below reloads only when the
                // dog is still the one selected.
                IsBusy = false;
                IsRefreshing = false;
                await Task.Delay(300);
                if (Equals(selectedDog, SharedDogSelectorPageModel.SelectedDog))
                {
                    _dtoDog = GetDtoDogFromDogList(selectedDog);
                    // Clearing the cached zone makes SelectedDogTimeZone resolve the new dog's
                    // zone on its next read.
                    _dogTimeZone = null;
                    ActivityBlocks = new List<ActivityBlock>();
                    // The cumulative cache stays empty until BlockDataUpdated brings this dog's
                    // activity blocks.
                    CachedCumulativeActivityBlocks = ActivityBlockIncludingCumulativeDayValues.CreateEmptyCacheOfActivityBlocks();
                    L.Log(LogEntry.Debug(this, LogData.Create("Load activity day for " + SharedDogSelectorPageModel.SelectedDog.Name)));
                    // The day is loaded first because the step and activity block loads both read
                    // _day.
                    await LoadActivityForDay();
                    await LoadStepBlocksForDay();
                    await LoadActivityBlocksForDay();
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Error selecting dog on DayPage")));
            }

            // Reached after success and after a caught exception alike, so both flags end up
            // cleared.
            IsBusy = false;
            IsRefreshing = false;
        }

        /// <summary>
        /// Acts only on Synced results that name a dog, and switches the selector to that dog when
        /// it differs from the current one.
        /// </summary>
        private async void HandleMonitorUpdateMessage(object sender, MonitorResultMessage message)
        {
            if (message.Result == MonitorResultMessage.Status.Synced)
            {
                if (message.Dog == null)
                {
                    return;
                }

                if (SharedDogSelectorPageModel.SelectedDog?.Id != message.Dog?.Id)
                    SharedDogSelectorPageModel.SelectedDog = message.Dog;
            }
        }

        /// <summary>
        /// Activity-block statuses rebuild the cumulative cache and step-block statuses refresh
        /// distance; any other status is ignored.
        /// </summary>
        private void OnActivityBlockOrStepBlockDataUpdated(object sender, BlockDataResult message)
        {
            var selectedDog = SharedDogSelectorPageModel.SelectedDog;

            switch (message.Status)
            {
                case BlockDataResult.EventStatus.LocalActivityBlocks:
                case BlockDataResult.EventStatus.RemoteActivityBlocks:
                case BlockDataResult.EventStatus.RemoteActivityBlocksNoData:
                    L.Log(LogLevel.Info, this, $"Total Activity Blocks [{message.Status}]: {message.ActivityBlocks?.Count}");
                    // Calories use the current day's date and weight and the dog DTO, so _day and
                    // _dtoDog must be set before these events arrive.
                    var calc = new CaloriesCalculator(_day.Date, _dtoDog, _day.WeightKg);
                    CachedCumulativeActivityBlocks =
                        ActivityBlockIncludingCumulativeDayValues.CreateCacheOfActivityBlocks(message.ActivityBlocks, SelectedDogTimeZone, calc);
                    break;

                case BlockDataResult.EventStatus.LocalStepBlocks:
                case BlockDataResult.EventStatus.RemoteStepBlocks:
                case BlockDataResult.EventStatus.RemoteStepBlocksNoData:
                    L.Log(LogLevel.Info, this, $"Total Steps Blocks [{message.Status}]: {message.StepBlocks?.Count}");
                    // Relies on the order of the enum values: the remote step statuses come at or
                    // after RemoteStepBlocks and mean streaming is finished. A local update comes
                    // before it and marks the distance as partial.
                    var streamingFinished = message.Status >= BlockDataResult.EventStatus.RemoteStepBlocks;
                    UpdateDistanceBindings(message.StepBlocks, streamingFinished);
                    break;
            }
        }

        /// <summary>
        /// Applies a goal change only for the selected dog, and only when the shown day is today in
        /// the dog's time zone, since earlier days keep their stored goal.
        /// </summary>
        private void HandleDogGoalChanged(object sender, DogGoalMessage message)
        {
            if (message.Dog?.Id == SharedDogSelectorPageModel.SelectedDog?.Id && message.Result == DogGoalMessage.Status.Changed)
            {
                // When _day is null the lifted comparison is false and nothing is rebound.
                if (_day?.Date == _timeNow.LocalNow(SelectedDogTimeZone).Date)
                {
                    if (_day != null)
                        _day.UserGoal = message.ExerciseGoal;

                    BindData();
                }
            }
        }

        private async void HandleAppResume(object sender, AppLifecycleMessage message)
        {
            try
            {
                if (message.Result == AppLifecycleMessage.Status.Resume)
                {
                    // Resumes within 20 seconds of the last handled one are skipped: with one at 0
                    // s, one at 15 s is ignored and one at 25 s refreshes.
                    if (_lastResumeTime > _timeNow.UtcNow.AddSeconds(-20))
                    {
                        return;
                    }
                    _lastResumeTime = _timeNow.UtcNow;
                    L.Log(LogEntry.Debug(this, LogData.Create("Refreshing Activity Day data on resume from background")));
                    await RefreshActivityDay(false);
                }
                else if (message.Result == AppLifecycleMessage.Status.ReAuthed)
                {
                    // Re-authentication always refreshes and does not update _lastResumeTime.
                    L.Log(LogEntry.Debug(this, LogData.Create("Refreshing Activity Day data on re-auth after paws-word check")));
                    await RefreshActivityDay(false);
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry
                    .Error(this, LogData.Create("Problem reloading resources on App Resume or ReAuth on History Page, {0}", ex.Message)));
            }
        }

        /// <summary>
        /// Touch start marks panning and disables pull-to-refresh; any other status clears the
        /// flag, and RefreshActivityDay also returns early while it is set.
        /// </summary>
        private void HandleOxyPlotStatusMessage(object sender, OxyPlotMessage message)
        {
            _isOxyPlotPanning = message.EventStatus == OxyPlotMessage.Status.TouchStart;
            IsRefreshEnabled = !_isOxyPlotPanning;
        }

        /// <summary>
        /// Only SyncDataMerged is handled; a sync for another dog in the list switches the page to
        /// that dog, and a sync for the selected dog reloads its day in place.
        /// </summary>
        private async void OnAggregatedActivityDataUpdated(object sender, ActivityDataEventArgs activityDataEventArgs)
        {
            try
            {
                if (activityDataEventArgs.Status == ActivityDataEventArgs.EventStatus.SyncDataMerged)
                {
                    var forSelectedDogDate = _timeNow.LocalNow(SelectedDogTimeZone).Date;
                    var forOwnDate = _timeNow.LocalNow(_platformTimeZone.PlatformTimeZone).Date;
                    // The earlier of the dog's local date and the phone's local date is used, so a
                    // dog whose zone has already reached tomorrow still shows the phone's today.
                    var earliestOfBothDates = new[] { forSelectedDogDate, forOwnDate }.Min();

                    var fetchedDay = activityDataEventArgs.Data.FindActivityDayOrEmptyDay(earliestOfBothDates);

                    if (activityDataEventArgs.DogId != SharedDogSelectorPageModel.SelectedDog.Id)
                    {
                        var foundDog = SharedDogSelectorPageModel.DogList.FirstOrDefault(d => d.Id == activityDataEventArgs.DogId);
                        // A sync for a dog that is not in the shared list is ignored.
                        if (foundDog == null)
                            return;

                        // A generated day is a placeholder for a missing date, so the facade is
                        // asked for the real one.
                        if (fetchedDay.Generated)
                            fetchedDay = (await _activityDataFacade.GetActivityDayForUserDog(fetchedDay, _state.UserId, foundDog)).Data;

                        fetchedDay = OverrideUserGoalIfActivityIsToday(fetchedDay, foundDog);

                        _day = fetchedDay;
                        SharedDogSelectorPageModel.SelectedDog = foundDog;
                        _dogTimeZone = null;
                        ActivityDate = DefaultDate();
                        ActivityBlocks = new List<ActivityBlock>();
                        // Mapped from the found dog, which is now the selected one. Calorie and
                        // distance calculations need the dog whose data is loading.
                        _dtoDog = _mapper.MapTo<DogDto>(foundDog);
                        CachedCumulativeActivityBlocks = ActivityBlockIncludingCumulativeDayValues.CreateEmptyCacheOfActivityBlocks();
                        await LoadStepBlocksForDay();
                        await LoadActivityBlocksForDay();
                    }
                    else
                    {
                        if (fetchedDay.Generated)
                            fetchedDay = (await _activityDataFacade.GetActivityDayForUserDog(fetchedDay, _state.UserId, SharedDogSelectorPageModel.SelectedDog)).Data;

                        fetchedDay = OverrideUserGoalIfActivityIsToday(fetchedDay, SharedDogSelectorPageModel.SelectedDog);
                        _day = fetchedDay;
                        ActivityDate = DefaultDate();
                        BindData();
                        await LoadStepBlocksForDay();
                        await LoadActivityBlocksForDay();
                    }
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Error updating activity day after activity data sync")));
            }
        }


        /// <summary>
        /// IsRefreshing is cleared for any dog, but only a remote result for the selected dog
        /// replaces _day, as received and without the goal override.
        /// </summary>
        private void HandleActivityDayDataResult(object sender, ActivityDayDataResult args)
        {
            IsRefreshing = false;
            if (args.DogId != SharedDogSelectorPageModel?.SelectedDog?.Id)
            {
                return;
            }

            if (args.Status == ActivityDataStatus.IsRemote)
            {
                var activityDay = args.Data;
                _day = activityDay;
                BindData();
            }
        }

        /// <summary>
        /// Copies the day's totals into the bindings; the resting and pottering strings set here
        /// are then reformatted by BindRestingAndPottering.
        /// </summary>
        private void BindData()
        {
            if (_day == null)
            {
                return;
            }

            // Runs with no minute selected, so progress reflects the whole day.
            CalculateProgress();
            RunningMins = _day.TotalRunMinutes;
            WalkingMins = _day.TotalWalkMinutes;
            RestingMins = _day.TotalRestMinutes;
            GoalActivityMins = _day.UserGoal;
            TotalActivityMins = _day.Activeness;
            PotteringMins = _day.TotalPotteringMinutes;
            RestingValue = RestingMins > 0 ? RestingMins.ToString() : "0";
            PotteringValue = PotteringMins > 0 ? PotteringMins.ToString() : "0";
            RestingUnit = PotteringUnit = CommonRes.UnitsMins;
            DistanceMiles = DogsRes.DayPageDistanceNa;
            PlayingMins = _day.TotalPlayMinutes;
            CaloriesKcals = _day.TotalCalories;

            BindRestingAndPottering();
            BindMotivationalMessage();

            // With no resolvable zone TimeOfDayNowDog keeps its previous value.
            if (SelectedDogTimeZone == null) {
                return;
            }

            // The current time of day is shown only when the day is today in the dog's zone, and
            // is cleared otherwise.
            var todayLocal = _timeNow.LocalNow(SelectedDogTimeZone);
            if (todayLocal?.Date == _day?.Date)
                TimeOfDayNowDog = todayLocal?.TimeOfDay;
            else
                TimeOfDayNowDog = null;
        }

        private void BindMotivationalMessage()
        {
            // The date is formatted with the invariant culture so the key does not change with
            // display formatting, while the culture is still part of the key.
            string cacheKey =
                $"{SharedDogSelectorPageModel.SelectedDog.Id}~{_day.Date.ToString(CultureInfo.InvariantCulture)}~{_motivationalMessages.GetMessageCategory(_day)}~{_cultureAccessor.GetCurrentCulture()}";
            if (MotivationalMessages.ContainsKey(cacheKey))
            {
                Motivation = MotivationalMessages[cacheKey];
            }
            else
            {
                // On a cache miss the message is built once and stored, so later binds for the
                // same key show the same text.
                string msg = _motivationalMessages.GetMessage(_day, SelectedDogTimeZone, _motivationalMessages.GetMessageCategory(_day));
                MotivationalMessages[cacheKey] = msg;
                Motivation = msg;
            }
        }

        /// <summary>
        /// Values over 60 minutes are shown in hours to one optional decimal: 90 gives "1.5", 125
        /// gives "2.1", 120 gives "2", and exactly 60 stays "60" minutes.
        /// </summary>
        private void BindRestingAndPottering()
        {
            if (RestingMins > 60)
            {
                double restingHours = RestingMins / 60.0;
                RestingValue = $"{restingHours:0.#}";
                RestingUnit = CommonRes.UnitsHours;
            }
            else
            {
                RestingValue = RestingMins.ToString();
                RestingUnit = CommonRes.UnitsMins;
            }
            if (PotteringMins > 60)
            {
                double potteringHours = PotteringMins / 60.0;
                PotteringValue = $"{potteringHours:0.#}";
                PotteringUnit = CommonRes.UnitsHours;
            }
            else
            {
                PotteringValue = PotteringMins.ToString();
                PotteringUnit = CommonRes.UnitsMins;
            }
        }

        /// <summary>
        /// DayViewIsVisible is set by DayPage on push and cleared on pop, so selections made
        /// elsewhere do not reload this page.
        /// </summary>
        private async void HandleDogSelectedMessage(object sender, DogSelectedMessage message)
        {
            if (_state.DayViewIsVisible)
                await UpdateSelectedDog();
        }

        /// <summary>
        /// Any exception from popping the page is swallowed.
        /// </summary>
        private async void HandlePopDogActivityDayPageMessage(object sender, PopDogActivityDayPageMessage message)
        {
            try
            {
                await this.PopPageAsync();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Skipped while a refresh is already running or the graph is being panned; otherwise
        /// refreshes dogs, then the day, step blocks and activity blocks in that order.
        /// </summary>
        private async Task RefreshActivityDay(bool pullToRefresh = false)
        {
            if (IsRefreshing || _isOxyPlotPanning)
            {
                return;
            }

            IsRefreshing = true;
            await SharedDogSelectorPageModel.RefreshDogs(true, pullToRefresh);
            await LoadActivityForDay();
            await LoadStepBlocksForDay();
            await LoadActivityBlocksForDay();
            IsRefreshing = false;
        }

        private async Task LoadActivityForDay()
        {
            try
            {
                var getResult = await _activityDataFacade.GetActivityDayForUserDog(_day, _state.UserId, SharedDogSelectorPageModel.SelectedDog);
                // Local, not-found and failed-to-contact results are applied here; remote data is
                // applied by HandleActivityDayDataResult when it arrives through the messenger.
                if (getResult.Status == ActivityDataStatus.IsLocal || getResult.Status == ActivityDataStatus.NotFoundAtRemote ||
                    getResult.Status == ActivityDataStatus.FailedToContactRemote)
                {
                    _day = OverrideUserGoalIfActivityIsToday(getResult.Data, SharedDogSelectorPageModel.SelectedDog);
                    BindData();
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Error loading activity for day on DayPage")));
            }
        }

        /// <summary>
        /// Sets ActivityProgress as a 0 to 1 fraction of the goal: a goal of 60 with 45 active
        /// minutes gives 0.75, and 90 active minutes is capped at 1.0.
        /// </summary>
        private void CalculateProgress(int selectedMinute = -1)
        {
            // A zero goal or zero activeness gives 0, which also keeps the division away from a
            // zero goal.
            if (_day.Activeness > 0 && _day.UserGoal > 0)
            {
                if (selectedMinute > -1)
                {
                    // With a minute selected, the cumulative activeness at that minute is used in
                    // place of the day total.
                    var calc = (double)ActivenessAt(selectedMinute) / _day.UserGoal;
                    if (calc > 1.0)
                        calc = 1.0;
                    ActivityProgress = calc;
                }
                else if (_day.Activeness >= _day.UserGoal)
                {
                    ActivityProgress = 1.0;
                }
                else
                {
                    ActivityProgress = (double)_day.Activeness / _day.UserGoal;
                }
            }
            else
            {
                ActivityProgress = 0.0;
            }

            // Goal met is shown only at exactly 1.0; the no-data colour needs zero pottering,
            // resting and activeness for the whole day.
            if (ActivityProgress == 1.0)
            {
                ActivityProgressColor = Brand.DogHistoryBarGoalMet;
            }
            else if (_day.TotalPotteringMinutes == 0 && _day.TotalRestMinutes == 0 &&
                     _day.Activeness == 0)
            {
                ActivityProgressColor = Brand.DogHistoryBarNoData;
            }
            else
            {
                ActivityProgressColor = Brand.DogHistoryBarGoalNotMet;
            }
        }

        /// <summary>
        /// Turns step blocks into a day step count and a distance; any failure, such as null step
        /// blocks, is logged as a warning and leaves Distance unchanged.
        /// </summary>
        private void UpdateDistanceBindings(IEnumerable<StepBlock> stepBlocks, bool loadedAllDataFromRemote)
        {
            try
            {
                var stepBlocksList = stepBlocks.ToList();
                var sequence = new AlviVel.Common.Domain.StepBlockSequence(stepBlocksList.Select(b => new AlviVel.Common.Support.StepCount(b.DataTime, b.CumulativeStepCount, b.SecondsSinceEpoch)));
                // The zone comes from the DTO's IANA name rather than SelectedDogTimeZone.
                var timeZoneInfo = _timeZoneProvider.CreateTimeZoneInfo(_dtoDog.IanaTimeZoneName);
                var distanceCalc = new DistanceCalculator(_dtoDog, _day.Date);
                StepsInCurrentDay = sequence.TotalStepsForDateAndFirstOfNextDate(_day.Date, timeZoneInfo);
                var distanceKm = distanceCalc.GetDistanceInKilometresFromStepCount(StepsInCurrentDay);
                var distanceViewModel = DistanceViewModel.FromDeviceCultureAndDog(_cultureAccessor, SharedDogSelectorPageModel.SelectedDog, distanceKm, stepBlocksList, L);
                distanceViewModel.HasLoadedAllData = loadedAllDataFromRemote;
                Distance = distanceViewModel;
            }
            catch (Exception e)
            {
                L.Log(LogLevel.Warn, this, e);
            }
        }

        /// <summary>
        /// The DTO is refreshed from the dog list before loading; distance is not recomputed here
        /// but through the step-block events handled above.
        /// </summary>
        private async Task LoadStepBlocksForDay()
        {
            try
            {
                var dog = SharedDogSelectorPageModel.SelectedDog;
                // Later distance and calorie calculations read this DTO.
                _dtoDog = GetDtoDogFromDogList(dog);
                StepBlocks =
                    (await _activityDataFacade.GetStepBlocksForDay(_day, _state.UserId, dog))
                    .ToList();
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
            }
        }

        /// <summary>
        /// Loads the day's activity blocks and, on the first load of a day that needs a sync, may
        /// open the sync modal once.
        /// </summary>
        private async Task LoadActivityBlocksForDay()
        {
            bool showSyncModal = false;
            try
            {
                // A day with no blocks skips the fetch, and the modal depends only on the sync and
                // first-load flags.
                if (_day.Blocks < 1)
                {
                    showSyncModal = _needsSync && _firstLoad;
                }
                else
                {
                    ActivityBlocks =
                        (await _activityDataFacade.GetActivityBlocksForDay(_day, _state.UserId, SharedDogSelectorPageModel.SelectedDog))
                        .ToList();
                    // Blocks that were fetched but include none from the last hour count as stale
                    // and ask for a sync.
                    if (_needsSync && !BlocksWithinLastHour() && _firstLoad)
                        showSyncModal = true;
                }

                // Cleared only when the try block succeeds, so after a failed load a later load
                // can still show the modal.
                _firstLoad = false;
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                // A failed load on the first attempt also offers the sync when the day needs one.
                if (_needsSync && _firstLoad)
                {
                    showSyncModal = true;
                }
            }

            // Without a monitor on the selected dog there is nothing to sync, so no modal is
            // shown.
            if (SharedDogSelectorPageModel.SelectedDog?.Monitor == null || showSyncModal == false)
            {
                return;
            }

            try
            {
                // The cached sync page is opened modally, and any exception from showing it is
                // swallowed.
                var syncModel = this.GetPageFromCache<SyncPageModel>();
                await this.PushModalPageAsync(syncModel, model => model.Init(true, false, false));
            }
            catch { }
        }

        private bool BlocksWithinLastHour()
        {
            // An empty list counts as recent, so it never triggers the modal; a null list yields
            // false.
            if (ActivityBlocks?.Count == 0)
                return true;
            // Compares each block's DataTime against one hour before the current UTC time.
            return ActivityBlocks?.Where(f => f.DataTime >= _timeNow.UtcNow.AddHours(-1))?.Any() == true;
        }

        public int StepsInCurrentDay
        {
            get => GetField<int>();
            set => SetField(value);
        }

        /// <summary>
        /// Setting a distance also derives the two display-mode flags and the one-decimal distance
        /// text from it.
        /// </summary>
        public DistanceViewModel Distance
        {
            get => GetField<DistanceViewModel>();
            set
            {
                SetField(value);
                CaloriesOnly = value.IsV1OrUnknownAndHasNoData;
                CaloriesAndDistance = value.DataHasBeenRetrievedAndIsV2OrHasData;
                DistanceValue = value.DistanceAsStringToOneDecimalPlace;
            }
        }

        public string DistanceValue
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public bool CaloriesOnly
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool CaloriesAndDistance
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public int WalkingMins
        {
            get => GetField<int>();
            set => SetField(value);
        }
        public int RunningMins
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public int PlayingMins
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public int RestingMins
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public int CaloriesKcals
        {
            get => GetField<int>();
            set => SetField(value);
        }
        public string Motivation
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public int PotteringMins
        {
            get => GetField<int>();
            set => SetField(value);
        }
        public string DistanceMiles
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public int TotalActivityMins
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public int GoalActivityMins
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public string RestingValue
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string RestingUnit
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PotteringValue
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PotteringUnit
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public double ActivityProgress
        {
            get => GetField<double>();
            set => SetField(value);
        }

        public Color ActivityProgressColor
        {
            get => GetField<Color>();
            set => SetField(value);
        }

        public string ActivityDate
        {
            get => GetField<string>();
            set => SetField(value);
        }


        public bool IsRefreshEnabled
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public List<ActivityBlock> ActivityBlocks
        {
            get => GetField<List<ActivityBlock>>();
            set => SetField(value);
        }

        public List<StepBlock> StepBlocks
        {
            get => GetField<List<StepBlock>>();
            set => SetField(value);
        }

        public List<ActivityBlockIncludingCumulativeDayValues> CachedCumulativeActivityBlocks
        {
            get => GetField<List<ActivityBlockIncludingCumulativeDayValues>>();
            set => SetField(value);
        }

        public TimeOfDay TimeOfDayNowDog
        {
            get => GetField<TimeOfDay>();
            set => SetField(value);
        }

        /// <summary>
        /// Values above 1440 clear the selection to -1, while 1440 itself is kept; each set
        /// recomputes the shown values.
        /// </summary>
        public int SelectedMinute
        {
            get => _selectedMinute;
            set
            {
                if (value > 1440)
                    value = -1;
                SetField(ref _selectedMinute, value);
                UpdateSelectedMinuteActivity();
            }
        }

        /// <summary>
        /// With a minute selected and a block covering it, the bindings show running totals up to
        /// that block; otherwise they show the day totals.
        /// </summary>
        private void UpdateSelectedMinuteActivity()
        {
            var selected = SelectedMinute;
            // A selected minute is shown as a time of day, so 570 is 9:30; with no selection the
            // page date is shown.
            ActivityDate = selected > -1 ? _dateTimeProvider.Get(TimeOfDay.FromMinutes(Convert.ToDouble(SelectedMinute))) : DefaultDate();

            var block = GetBlockAt(selected);
            PlayingMins = selected > -1 && block != null ? block.CumulativePlayingMinutes : _day.TotalPlayMinutes;
            WalkingMins = selected > -1 && block != null ? block.CumulativeWalkingMinutes : _day.TotalWalkMinutes;
            RunningMins = selected > -1 && block != null ? block.CumulativeRunningMinutes : _day.TotalRunMinutes;
            RestingMins = selected > -1 && block != null ? block.CumulativeRestingMinutes : _day.TotalRestMinutes;
            PotteringMins = selected > -1 && block != null ? block.CumulativePotteringMinutes : _day.TotalPotteringMinutes;
            CaloriesKcals = selected > -1 && block != null ? block.CumulativeCalories : _day.TotalCalories;
            TotalActivityMins = selected > -1 && block != null ? block.CumulativeTotalActivities : _day.Activeness;

            BindRestingAndPottering();
            CalculateProgress(SelectedMinute);
        }

        /// <summary>
        /// Falls back to the day's total activeness when no cached block covers the minute.
        /// </summary>
        public int ActivenessAt(int selectedMinute)
        {
            var block = GetBlockAt(selectedMinute);
            return block?.CumulativeTotalActivities ?? _day.Activeness;
        }

        /// <summary>
        /// Each cached block covers ten minutes from its start: a block at 600 matches minutes 600
        /// to 609, and -1 matches none.
        /// </summary>
        private ActivityBlockIncludingCumulativeDayValues GetBlockAt(int selectedMinute)
        {
            return CachedCumulativeActivityBlocks?.FirstOrDefault(b => b.TotalMinutesSinceMidnight <= selectedMinute && b.TotalMinutesSinceMidnight + 10 > selectedMinute);
        }

        /// <summary>
        /// Resolved from the selected dog on first read and kept until _dogTimeZone is set back to
        /// null.
        /// </summary>
        private TimeZoneInfo SelectedDogTimeZone => _dogTimeZone 
            ?? (_dogTimeZone = SharedDogSelectorPageModel.SelectedDog.GetTimeZoneInfo(_timeZoneProvider, L));

        /// <summary>
        /// Relative to the phone's date, today and yesterday use the informal day-name format,
        /// while two or more days ago or any future date use the long date.
        /// </summary>
        private string DefaultDate()
        {
            if (_day != null)
            {
                if (_day.Date <= _timeNow.LocalNow(_platformTimeZone.PlatformTimeZone).Date.AddDays(-2) || _day.Date > _timeNow.LocalNow(_platformTimeZone.PlatformTimeZone).Date)
                {
                    return _dateTimeProvider.Get(_day.Date, DateTimeViewFormat.LongDate);
                }

                return _dateTimeProvider.Get(_day.Date, DateTimeViewFormat.FullNameOfDayOrInformal);
            }

            return string.Empty;
        }

        /// <summary>
        /// Prefers the list entry with the same Id over the passed dog, falling back to the passed
        /// dog when the list lacks it.
        /// </summary>
        private DogDto GetDtoDogFromDogList(Dog dog)
        {
            var foundDog = SharedDogSelectorPageModel.DogList?.FirstOrDefault(d => d.Id == dog.Id);
            return foundDog != null ? _mapper.MapTo<DogDto>(foundDog) : _mapper.MapTo<DogDto>(dog);
        }

        /// <summary>
        /// The base is disposed first, then facade events and messenger subscriptions are detached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _activityDataFacade.ActivityDataUpdateEvent -= OnAggregatedActivityDataUpdated;
            _activityDataFacade.BlockDataUpdated -= OnActivityBlockOrStepBlockDataUpdated;
            _messenger?.Unsubscribe<ActivityDayDataResult>(this);
            _messenger?.Unsubscribe<OxyPlotMessage>(this);
            _messenger?.Unsubscribe<DogGoalMessage>(this);
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<DogProfileMessage>(this);
            _messenger?.Unsubscribe<MonitorResultMessage>(this);
            _messenger?.Unsubscribe<DogSelectedMessage>(this);
        }
    }
}
