/*
 * Builds the average activity day shown in the summary panel. GetActivityDayViewSource creates a
 * fresh AverageActivityDayViewSource on each call from the services injected here.
 * GenerateAverageDay then averages the given days into one ActivityDay and initialises the view
 * source with it. Along the way it looks up the dog's monitor model, falling back to PEDO when
 * none is known. With no days, or with no known monitor, the view source is marked empty but still
 * returned. Graph blocks are fetched separately through the average block retriever.
 */
using AlviVel.Maybe;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;
using AlviVel.Mobile.UI.ViewModels.Activity;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.Services.Summary.Average
{
    public class AverageDayService : IAverageDayService, ISummaryPanelDataService<IEnumerable<ActivityDay>>
    {
        /// <summary>
        /// A single space, passed as two of the Init arguments for the average view.
        /// </summary>
        private const string _blank = " ";
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly IAverageDistanceService _averageDistanceService;
        private readonly ITimeZoneProvider _timezoneProvider;
        private readonly ILogger _logger;
        private readonly IAverageActivityBlockRetriever _averageActivityBlockRetriever;
        private readonly IMap _mapper;
        private readonly IDistanceUnitService _distanceUnitService;
        private readonly IDogMonitorService _dogMonitorService;
        private readonly IDevicePlatformService _devicePlatformService;
        private readonly INaturalLanguageService _naturalLanguageService;

        public AverageDayService(
            IMap mapper,
            ILocalisedDateTimeProvider dateTimeProvider,
            IPlatformTimeZone platformTimezone,
            IAverageDistanceService averageDistanceService,
            ITimeZoneProvider timezoneProvider,
            ILogger logger,
            IAverageActivityBlockRetriever averageActivityBlockRetriever,
            IDistanceUnitService distanceUnitService,
            IDogMonitorService dogMonitorService,
            IDevicePlatformService devicePlatformService,
            INaturalLanguageService naturalLanguageService)
        {
            _mapper = mapper;
            _dateTimeProvider = dateTimeProvider;
            _platformTimeZone = platformTimezone;
            _timezoneProvider = timezoneProvider;
            _logger = logger;
            _averageActivityBlockRetriever = averageActivityBlockRetriever;
            _distanceUnitService = distanceUnitService;
            _averageDistanceService = averageDistanceService;
            _dogMonitorService = dogMonitorService;
            _devicePlatformService = devicePlatformService;
            _naturalLanguageService = naturalLanguageService;
        }

        /// <summary>
        /// Returns Nothing only when there are no days. Otherwise it always initialises and returns
        /// the given view source, even when the monitor lookup finds nothing.
        /// </summary>
        private async Task<Maybe<AverageActivityDayViewSource>> GenerateAverageDay(
            IEnumerable<ActivityDay> activityDaysInRange,
            AverageActivityDayViewSource sourceOfActivityDay,
            Dog dog)
        {
            if (!activityDaysInRange.Any())
            {
                return Maybe<AverageActivityDayViewSource>.Nothing;
            }

            // This cannot be null, because the check above guarantees at least one day. It is the
            // last day in the order given, since nothing here sorts the sequence, and it supplies
            // the goal and date of the average day.
            var dayForCalculations = activityDaysInRange.LastOrDefault();

            // Each total is averaged and then truncated by the int cast. For example, steps of
            // 1000 and 1501 average to 1250.5, which becomes 1250.
            var day = new ActivityDay
            {
                TotalSteps = (int)activityDaysInRange.Average(f => f.TotalSteps),
                TotalWalkMinutes = (int)activityDaysInRange.Average(f => f.TotalWalkMinutes),
                TotalRunMinutes = (int)activityDaysInRange.Average(f => f.TotalRunMinutes),
                TotalPlayMinutes = (int)activityDaysInRange.Average(f => f.TotalPlayMinutes),
                TotalRestMinutes = (int)activityDaysInRange.Average(f => f.TotalRestMinutes),
                TotalCalories = (int)activityDaysInRange.Average(f => f.TotalCalories),
                TotalPotteringMinutes = (int)activityDaysInRange.Average(f => f.TotalPotteringMinutes),
                UserGoal = dayForCalculations.UserGoal,
                Date = dayForCalculations.Date
            };

            var monitorVersionMaybe = await TryGetMonitorVersion(dog.Id);

            // With no known monitor the source is marked empty first. Init still runs afterwards,
            // using PEDO as the model version.
            if (monitorVersionMaybe.IsNothing())
            {
                sourceOfActivityDay.SetAsEmpty();
            }

            await sourceOfActivityDay.Init(
                dog,
                monitorVersionMaybe.SelectOrElse(monitorModelVersion => monitorModelVersion, () => MonitorModelVersion.PEDO),
                string.Empty,
                _blank,
                true,
                _blank.ToMaybe(),
                day,
                activityDaysInRange);

            return sourceOfActivityDay.ToMaybe();
        }

        private async Task<Maybe<MonitorModelVersion>> TryGetMonitorVersion(Guid dogId)
        {
            var result = await _dogMonitorService.GetMonitor(dogId);

            // A failed monitor lookup is treated the same as a dog with no monitor.
            var maybeDogMonitor = result.Succeeded ? result.Data.Value : Maybe<Common.Monitors.DogMonitor>.Nothing;

            // If a monitor exists but is not a RecognisedMonitor, the result still holds a value:
            // default(MonitorModelVersion), not Nothing. In that case the caller does not mark the
            // source empty.
            var monitorModelVersion = maybeDogMonitor.IsNothing() ? Maybe<MonitorModelVersion>.Nothing : ((maybeDogMonitor.Value.Monitor as Common.Monitors.RecognisedMonitor)?.MonitorVersion.Model ?? default(MonitorModelVersion)).ToMaybe();

            return monitorModelVersion;
        }

        public async Task<Common.Shared.Monad.Result<System.Collections.Generic.IEnumerable<AlviVel.Mobile.Models.ActivityBlock>>> GetActivityBlocksForGraph(
            IEnumerable<ActivityDay> activityDaysInRange,
            AlviVel.Common.Domain.Dog dog)
        {
            return await _averageActivityBlockRetriever.Get(activityDaysInRange, dog);
        }

        public async Task<ActivityDayViewSource<System.Collections.
            Generic.IEnumerable<Models.ActivityDay>>> GetActivityDayViewSource(
            IEnumerable<ActivityDay> activityDaysInRange,
            Dog domainDog)
        {
            // A new view source is built on each call, so calls share no view state.
            var averageViewSource = new AverageActivityDayViewSource(
                _mapper,
                _dateTimeProvider,
                _platformTimeZone,
                _timezoneProvider,
                _logger,
                _distanceUnitService,
                _averageDistanceService,
                _dogMonitorService,
                _devicePlatformService,
                _naturalLanguageService);

            var averageDayRepresentation = await GenerateAverageDay(activityDaysInRange, averageViewSource, domainDog);

            // This applies only when there are no days, since GenerateAverageDay returns Nothing
            // only then. The empty source is still returned so that the panel can render it.
            if (!averageDayRepresentation.HasValue)
            {
                averageViewSource.SetAsEmpty();
            }

            return averageViewSource;
        }
    }
}
