/*
 * Backs an activity summary screen with a touchable timeline graph, for one day or for an averaged
 * set of days. Init must run first: it stores the day and dog, chooses the calories-only or
 * calories-and-distance layout, fills the totals, works out goal progress and fetches the
 * distance. LoadActivityGraphData then loads activity blocks and caches running totals per block.
 * SelectedMinute reads that cache when the graph is touched, to show totals up to that minute.
 * Subclasses choose the source type T handed to the distance service and say whether it holds any
 * distance data.
 */
using AutoMapper;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Diagnostics;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.ViewModels;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;

namespace AlviVel.Mobile.UI.ViewModels.Activity
{
    /// <summary>
    /// T is the per-screen source, passed unchanged to the distance service and to
    /// SourceHasDistanceData; all display state lives in change-notifying fields reached through
    /// GetField and SetField.
    /// </summary>
    public abstract class ActivityDayViewSource<T> : BasePageModel, ITouchableGraph
    {
        readonly ILocalisedDateTimeProvider _dateTimeProvider;
        readonly IPlatformTimeZone _platformTimeZone;
        readonly IMap _mapper;
        readonly ITimeZoneProvider _timezoneProvider;
        readonly ILogger _logger;
        readonly IDistanceService<T> _distanceService;
        readonly IDistanceUnitService _distanceUnitService;
        readonly IDogMonitorService _dogMonitorService;
        readonly IDevicePlatformService _devicePlatformService;
        readonly INaturalLanguageService _naturalLanguageService;

        /// <summary>
        /// When this holds a value, DefaultDate returns it in place of the formatted date, even
        /// when a day is set.
        /// </summary>
        Maybe<string> FallbackActivityHeading { get; set; } = Maybe<string>.Nothing;
        /// <summary>
        /// Nothing until Init runs; while it is Nothing, graph loading leaves the block cache
        /// untouched and no distance is produced.
        /// </summary>
        Maybe<Common.Domain.Dog> _maybeDomainDog = Maybe<Common.Domain.Dog>.Nothing;
      
        public ActivityDayViewSource(
            IMap mapper,
            ILocalisedDateTimeProvider dateTimeProvider,
            IPlatformTimeZone platformTimeZone,
            ITimeZoneProvider timezoneProvider,
            ILogger logger,
            IDistanceUnitService distanceUnitService,
            IDistanceService<T> distanceService,
            IDogMonitorService dogMonitorService,
            IDevicePlatformService devicePlatformService,
            INaturalLanguageService naturalLanguageService)
        {
            _mapper = mapper;
            _dateTimeProvider = dateTimeProvider;
            _platformTimeZone = platformTimeZone;
            _timezoneProvider = timezoneProvider;
            _logger = logger;
            _distanceUnitService = distanceUnitService;
            _distanceService = distanceService;
            _dogMonitorService = dogMonitorService;
            _devicePlatformService = devicePlatformService;
            _naturalLanguageService = naturalLanguageService;
        }

        /// <summary>
        /// Day must be non-null, since its totals are read straight away. Order matters: Day is
        /// stored before anything reads it, and the monitor layout is chosen before the distance
        /// call, so "---" stays as DistanceValue unless a distance view model is actually built.
        /// </summary>
        public async Task Init(
            Common.Domain.Dog dog,
            MonitorModelVersion monitorModelVersion,
            string motivation,
            string activityHeading,
            bool graphIsDisabled,
            Maybe<string> fallbackActivityHeading,
            ActivityDay day,
            T source)
        {
            Day = day;
            GraphIsDisabled = graphIsDisabled;
            _maybeDomainDog = dog.ToMaybe();

            SetMonitorSpecificViews(monitorModelVersion);

            StepsInCurrentDay = Day.TotalSteps;
            ActivityHeading = activityHeading;
            WalkingMins = Day.TotalWalkMinutes;
            RunningMins = Day.TotalRunMinutes;
            PlayingMins = Day.TotalPlayMinutes;
            RestingMins = Day.TotalRestMinutes;
            CaloriesKcals = Day.TotalCalories;
            Motivation = motivation;
            PotteringMins = Day.TotalPotteringMinutes;
            TotalActivityMins = Day.Activeness;
            GoalActivityMins = Day.UserGoal;
            RestingValue = RestingMins > 0 ? RestingMins.ToString() : "0";
            PotteringValue = PotteringMins > 0 ? PotteringMins.ToString() : "0";

            FallbackActivityHeading = fallbackActivityHeading;

            // With no selected minute, progress comes from the day's totals rather than from any
            // cached block.
            CalculateProgress();
            // Rewrites RestingValue and PotteringValue as unit-aware text, for example 90 resting
            // minutes becomes "1.5" with an hours unit.
            BindRestingAndPottering();

            await UpdateDistanceBindings(source, hasLoadedAllData: true, _maybeDomainDog);

            // Setting this also switches the progress background to the light blue colour.
            HasDataInTimeRange = true;
        }

        /// <summary>
        /// Sets GraphBeingPopulated before loading. The loader is called only when cancellation has
        /// not yet been requested; a failed result marks GraphFailedToLoad and leaves the blocks
        /// null, which ends the method. If cancellation is seen after loading, the cache is left as
        /// it was. Any exception is logged and rethrown to the caller.
        /// </summary>
        public async Task LoadActivityGraphData(
            Func<Task<Result<IEnumerable<ActivityBlock>>>> activityBlockLoadingFunction,
            CancellationToken cancellationToken)
        {
            try
            {
                GraphBeingPopulated = true;

                IEnumerable<ActivityBlock> activityBlocks = null;

                if (!cancellationToken.IsCancellationRequested)
                {
                    var result = await activityBlockLoadingFunction();
                if (result.Succeeded) {
                    activityBlocks = result.Data.Value;
                    }
                    else {
                         GraphBeingPopulated = false;
                         GraphFailedToLoad = true;
                         }
                   }

                if (
                    cancellationToken.IsCancellationRequested ||
                    activityBlocks == null)
                    return;

                // Passes the instance's own Day and dog, so Init must have run for a cache to be
                // built.
                UpdateCumulativeBlocks(Day, _maybeDomainDog, activityBlocks);

                GraphBeingPopulated = false;

            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e)));
                throw;
            }
        }

        /// <summary>
        /// Rebuilds CachedCumulativeActivityBlocks for the given day from the raw blocks. It uses
        /// the dog's time zone and a calories calculator built from the day's date, the dog mapped
        /// to the legacy DTO, and the day's weight. Without a dog, or when the day's date is the
        /// default value, the existing cache is kept.
        /// </summary>
        public void UpdateCumulativeBlocks(ActivityDay day, Maybe<Common.Domain.Dog> dogMaybe,
            IEnumerable<ActivityBlock> activityBlocks)
        {
            if (dogMaybe.HasValue)
            {

                // The domain dog is mapped to the model dog, which supplies the time zone and is
                // mapped again for the calories calculator.
                var dog = DomainMappingHelper.DomainDogToModelDog(_mapper, dogMaybe.Value);

                var timeZone = dog.GetTimeZoneInfo(_timezoneProvider, _logger, _devicePlatformService);

                if (day.Date != default(Date))
                {
                    CachedCumulativeActivityBlocks = ActivityBlockIncludingCumulativeDayValues.CreateCacheOfActivityBlocks(
                        activityBlocks.ToList(),
                        timeZone,
                        new Common.Legacy.Algorithms.CaloriesCalculator(day.Date, _mapper.MapTo<Common.Legacy.DTO.Dog>(dog), day.WeightKg));
                }
            }
        }

        /// <summary>
        /// Distance is assigned only when a view model was built, so a missing dog or a failed
        /// lookup leaves the previous Distance, layout flags and DistanceValue in place.
        /// </summary>
        public async Task UpdateDistanceBindings(T source, bool hasLoadedAllData, Maybe<Common.Domain.Dog> dogMaybe)
        {
            var maybeDistance = await GetDistanceViewModel(Day.Date, source, hasLoadedAllData, dogMaybe);

            maybeDistance.Do(distanceViewModel => { Distance = distanceViewModel; });
        }

        /// <summary>
        /// Returns Nothing when there is no dog, and also when the distance service or mapping
        /// throws; the exception is logged and not rethrown. The distance is always passed in
        /// kilometres, with the display unit given separately: Mile maps to the legacy Mile and
        /// every other unit to Kilometre. A model dog without a monitor counts as
        /// MonitorModelVersion.Unknown.
        /// </summary>
        async Task<Maybe<DistanceViewModel>> GetDistanceViewModel(
            Date date,
            T source,
            bool hasLoadedAllData,
            Maybe<Common.Domain.Dog> dogMaybe)
        {
            var distanceViewModelMaybe = Maybe<DistanceViewModel>.Nothing;

            if (dogMaybe.IsNothing())
                return distanceViewModelMaybe;

            var dog = dogMaybe.Value;

            try
            {
                var distanceForDay = await _distanceService.GetDistance(dog, source);
                var modelDog = DomainMappingHelper.DomainDogToModelDog(_mapper, dog);
                var unit = _distanceUnitService.GetDistanceUnit();
                var distanceViewModel = new DistanceViewModel(
                    unit == DistanceUnit.Mile ? Common.Legacy.Enums.DistanceUnit.Mile : Common.Legacy.Enums.DistanceUnit.Kilometre,
                    distanceForDay.In(DistanceUnit.Kilometre),
                    modelDog.Monitor?.ModelVersion ?? MonitorModelVersion.Unknown,
                    // The view model only asks whether any step block exists.
                    SourceHasDistanceData(source) ? new Common.Legacy.Domain.StepBlock[1] : null);

                distanceViewModel.HasLoadedAllData = hasLoadedAllData;
                distanceViewModelMaybe = distanceViewModel.ToMaybe();
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, e);
            }

            return distanceViewModelMaybe;
        }

        /// <summary>
        /// Relies on the enum's ordering: versions at or above MonitorModelPup2016 get the
        /// calories-and-distance layout with "---" as a placeholder, earlier ones calories only.
        /// Only one flag is set true here and neither is cleared; the Distance setter later
        /// overwrites both.
        /// </summary>
        public void SetMonitorSpecificViews(MonitorModelVersion monitorModelVersion)
        {
            if (monitorModelVersion >= MonitorModelVersion.MonitorModelPup2016)
            {
                CaloriesAndDistance = true;
                DistanceValue = "---";
            }
            else
            {
                CaloriesOnly = true;
            }
        }

        /// <summary>
        /// Marks the range as having no data, which also greys the progress background.
        /// </summary>
        public void SetAsEmpty()
        {
            HasDataInTimeRange = false;
        }

        /// <summary>
        /// Tells GetDistanceViewModel whether to pass a one-element step block array or null; each
        /// subclass sets the rule for its own source type.
        /// </summary>
        protected abstract bool SourceHasDistanceData(T source);

        /// <summary>
        /// Each assignment also sets the progress background: light blue when true, light grey when
        /// false.
        /// </summary>
        public bool HasDataInTimeRange
        {
            get => GetField<bool>();
            set
            {
                SetField(value);
                ActivityProgressBackgroundColour = value ? Colours.VeryLightBlue : Colours.LightGrey;
            }
        }
        public ActivityDay Day
        {
            get => GetField<ActivityDay>();
            set => SetField(value);
        }
        public int StepsInCurrentDay
        {
            get => GetField<int>();
            set => SetField(value);
        }
        /// <summary>
        /// The value must be non-null. Setting it replaces both layout flags chosen by
        /// SetMonitorSpecificViews and the distance text, which comes from the view model's
        /// one-decimal string.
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
        public string ActivityHeading
        {
            get => GetField<string>();
            set => SetField(value);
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
        public Color ActivityProgressBackgroundColour
        {
            get => GetField<Color>();
            set => SetField(value);
        }

        /// <summary>
        /// Null until graph loading has built it; minute lookups then fall back to the day totals.
        /// </summary>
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

        public bool GraphBeingPopulated
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool GraphFailedToLoad
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool TouchInProgress
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool GraphIsDisabled
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        /// <summary>
        /// -1 means no minute is selected, in which case the day totals are shown.
        /// </summary>
        int _selectedMinute = -1;
        /// <summary>
        /// Writes are ignored while the graph is disabled. Values above 1440, the minutes in a day,
        /// clear the selection to -1, while 1440 itself is kept. After storing, every displayed
        /// figure and the progress are recomputed; any value below 0 behaves like no selection
        /// there.
        /// </summary>
        public int SelectedMinute
        {
            get => _selectedMinute;
            set
            {
                if (GraphIsDisabled)
                    return;
                if (value > 1440)
                    value = -1;

                SetField(ref _selectedMinute, value);
                UpdateSelectedMinuteActivity();
            }
        }

        /// <summary>
        /// Returns the cumulative activity of the block covering the minute, or the day's total
        /// when no cached block covers it or the cache is null.
        /// </summary>
        public int ActivenessAt(int selectedMinute)
        {
            var block = GetBlockAt(selectedMinute);
            return block?.CumulativeTotalActivities ?? Day.Activeness;
        }

        /// <summary>
        /// Each cached block covers ten minutes from its start, so a block starting at minute 120
        /// matches minutes 120 to 129, and minute 130 matches the next block instead. The first
        /// matching block wins, and a null cache gives null.
        /// </summary>
        ActivityBlockIncludingCumulativeDayValues GetBlockAt(int selectedMinute)
        {
            return CachedCumulativeActivityBlocks?.FirstOrDefault(
                    b => b.TotalMinutesSinceMidnight <= selectedMinute &&
                         b.TotalMinutesSinceMidnight + 10 > selectedMinute);
        }

        /// <summary>
        /// Progress is a 0 to 1 fraction of the user goal and is 0 unless the day's activeness and
        /// goal are both positive. With a selected minute it uses the running total there, capped
        /// at 1: with goal 60 and 30 cumulative minutes, progress is 0.5. Without one, activeness
        /// at or above goal gives 1, otherwise the plain ratio, so 45 of 60 gives 0.75.
        /// </summary>
        public void CalculateProgress(int selectedMinute = -1)
        {
            if (Day.Activeness > 0 && Day.UserGoal > 0)
            {
                if (selectedMinute > -1)
                {
                    var activenessAtSelectedMinute = ActivenessAt(selectedMinute);

                    var progress = activenessAtSelectedMinute / (double)Day.UserGoal;

                    if (progress > 1)
                        progress = 1;
                    ActivityProgress = progress;
                }
                else if (Day.Activeness >= Day.UserGoal)
                    ActivityProgress = 1;
                else
                {
                    var progress = Day.Activeness / (double)Day.UserGoal;

                    ActivityProgress = progress;
                }
            }
            else
                ActivityProgress = 0;

            // The colour keys off exactly 1, which any capped or met goal produces. The no-data
            // check uses the day's totals, not the selected minute's, so a day with only resting
            // or pottering time still gets the not-met colour.
            if (ActivityProgress == 1)
            {
                ActivityProgressColor = Brand.DogHistoryBarGoalMet;
            }
            else if (Day.TotalPotteringMinutes == 0 && Day.TotalRestMinutes == 0 && Day.Activeness == 0)
            {
                ActivityProgressColor = Brand.DogHistoryBarNoData;
            }
            else
            {
                ActivityProgressColor = Brand.DogHistoryBarGoalNotMet;
            }
        }

        public string DefaultDate() => DefaultDate(Day);

        /// <summary>
        /// A fallback heading, when set, always wins; otherwise a non-null day is shown as a long
        /// natural-language date in the platform's time zone, and a null day with no fallback gives
        /// an empty string.
        /// </summary>
        public string DefaultDate(ActivityDay day)
        {
            if (day != null && !FallbackActivityHeading.HasValue)
            {
                var platformTimeZone = _platformTimeZone.PlatformTimeZone;
                return _naturalLanguageService.ToNaturalDate(day.Date, platformTimeZone,
                    DateTimeViewFormat.LongDate);
            }

            return FallbackActivityHeading.OrElse(string.Empty);
        }

        /// <summary>
        /// A selected minute shows its time of day as the heading and each total from the covering
        /// block's running values; a selected minute with no covering block keeps the time heading
        /// but shows day totals, and no selection shows the day totals under the default date.
        /// Resting and pottering text and progress are rebuilt last because they read the figures
        /// just set.
        /// </summary>
        void UpdateSelectedMinuteActivity()
        {
            var selectedMinute = SelectedMinute;

            ActivityHeading = selectedMinute > -1
                ? _dateTimeProvider.Get(TimeOfDay.FromMinutes(Convert.ToDouble(SelectedMinute)))
                : DefaultDate();

            var block = GetBlockAt(selectedMinute);

            PlayingMins = selectedMinute > -1 && block != null
                ? block.CumulativePlayingMinutes
                : Day.TotalPlayMinutes;

            WalkingMins = selectedMinute > -1 && block != null
                ? block.CumulativeWalkingMinutes
                : Day.TotalWalkMinutes;

            RunningMins = selectedMinute > -1 && block != null
                ? block.CumulativeRunningMinutes
                : Day.TotalRunMinutes;

            RestingMins = selectedMinute > -1 && block != null
                ? block.CumulativeRestingMinutes
                : Day.TotalRestMinutes;

            PotteringMins = selectedMinute > -1 && block != null
                ? block.CumulativePotteringMinutes
                : Day.TotalPotteringMinutes;

            CaloriesKcals = selectedMinute > -1 && block != null
                ? block.CumulativeCalories
                : Day.TotalCalories;

            TotalActivityMins = selectedMinute > -1 && block != null
                ? block.CumulativeTotalActivities
                : Day.Activeness;

            BindRestingAndPottering();
            CalculateProgress(SelectedMinute);
        }

        /// <summary>
        /// Durations over 60 minutes are shown in hours to at most one decimal place, the rest in
        /// whole minutes: 90 gives "1.5" hours, 61 gives "1" hours, and exactly 60 stays "60"
        /// minutes. The decimal separator follows the current culture, and units are upper-cased at
        /// the end.
        /// </summary>
        public void BindRestingAndPottering()
        {
            if (RestingMins > 60)
            {
                var hours = RestingMins / 60.0;
                RestingValue = string.Format("{0:0.#}", hours);
                RestingUnit = CommonResources.UnitsHours;
            }
            else
            {
                RestingValue = RestingMins.ToString();
                RestingUnit = CommonResources.UnitsMins;
            }

            if (PotteringMins > 60)
            {
                var hours = PotteringMins / 60.0;
                PotteringValue = string.Format("{0:0.#}", hours);
                PotteringUnit = CommonResources.UnitsHours;
            }
            else
            {
                PotteringValue = PotteringMins.ToString();
                PotteringUnit = CommonResources.UnitsMins;
            }

            RestingUnit = RestingUnit.ToUpper();
            PotteringUnit = PotteringUnit.ToUpper();
        }
    }
}
