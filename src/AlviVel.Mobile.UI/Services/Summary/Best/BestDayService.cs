/*
 * Picks the most active day from a set of activity days and builds a view source for it.
 * GetActivityDayViewSource asks GetBestDayInRangeForDog for the winner and creates a fresh
 * SpecificDayActivityDayViewSource from the injected services. It then either marks that source
 * empty or initialises it with the best day and with the dog's monitor model version from
 * GetMonitorModelVersion. Graph blocks for a chosen day come separately through
 * GetActivityBlocksForGraph, which hands off to the best-activity-block retriever. No state is
 * kept between calls apart from the injected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Enums;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Summary.Interfaces;
using AlviVel.Mobile.UI.ViewModels.Activity;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;
using Dog = AlviVel.Common.Domain.Dog;
using MonitorModelVersion = AlviVel.Common.Shared.Enums.MonitorModelVersion;

namespace AlviVel.Mobile.UI.Services.Summary.Best
{
    public class BestDayService : IBestDayService
    {
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly IDayDistanceService _distanceService;
        private readonly ITimeZoneProvider _timezoneProvider;
        private readonly ILogger _logger;
        private readonly IMap _mapper;
        private readonly IBestActivityBlockRetriver _bestActivityBlockRetriever;
        private readonly IDistanceUnitService _distanceUnitService;
        private readonly IDogMonitorService _dogMonitorService;
        private readonly IDevicePlatformService _devicePlatformService;
        private readonly INaturalLanguageService _naturalLanguageService;

        public BestDayService(
            IMap mapper,
            ILocalisedDateTimeProvider dateTimeProvider,
            IPlatformTimeZone platformTimezone,
            IDayDistanceService distanceService,
            ITimeZoneProvider timezoneProvider,
            ILogger logger,
            IBestActivityBlockRetriver bestActivityBlockRetriever,
            IDistanceUnitService distanceUnitService,
            IDogMonitorService dogMonitorService,
            IDevicePlatformService devicePlatformService,
            INaturalLanguageService naturalLanguageService
        )
        {
            _dateTimeProvider = dateTimeProvider;
            _platformTimeZone = platformTimezone;
            _distanceService = distanceService;
            _timezoneProvider = timezoneProvider;
            _mapper = mapper;
            _logger = logger;
            _bestActivityBlockRetriever = bestActivityBlockRetriever;
            _distanceUnitService = distanceUnitService;
            _dogMonitorService = dogMonitorService;
            _devicePlatformService = devicePlatformService;
            _naturalLanguageService = naturalLanguageService;
        }

        /// <summary>
        /// Sorts ascending by Activeness, then by Date, and takes the last entry, so the highest
        /// activeness wins and ties go to the latest date. For example, days with activeness 5 on
        /// day 1, 5 on day 3 and 3 on day 4 sort as day 4, day 1, day 3, which gives day 3. An
        /// empty input yields no value.
        /// </summary>
        private Maybe<ActivityDay> GetBestDayInRangeForDog(IEnumerable<ActivityDay> activityDaysInRange)
        {
            Maybe<ActivityDay> bestDay = activityDaysInRange.ToList()
                .OrderBy(day => day.Activeness)
                .ThenBy(day => day.Date)
                .LastMaybe();

            return bestDay;
        }
        
        /// <summary>
        /// A new view source is built on every call, so callers get independent instances. The dog
        /// is only dereferenced when a best day exists, so an empty range returns an empty source
        /// without reading domainDog.
        /// </summary>
        public async Task<ActivityDayViewSource<ActivityDay>> GetActivityDayViewSource(IEnumerable<ActivityDay> activityDaysInRange, Dog domainDog)
        {   
            var sourceOfActivityDay = new SpecificDayActivityDayViewSource(
                _mapper,
                _dateTimeProvider,
                _platformTimeZone,
                _timezoneProvider,
                _logger, 
                _distanceUnitService,
                _distanceService,
                _dogMonitorService,
                _devicePlatformService,
                _naturalLanguageService);
            
            Maybe<ActivityDay> bestDayMaybe = GetBestDayInRangeForDog(activityDaysInRange);
            
            if (!bestDayMaybe.HasValue) sourceOfActivityDay.SetAsEmpty();
            else
            {
                ActivityDay bestDay = bestDayMaybe.Value;

                MonitorModelVersion monitorVersion = await GetMonitorModelVersion(domainDog.Id);
                
                // The best day's default date is passed both as a plain date and wrapped in a
                // Maybe, and the best day itself fills the last two parameters. Motivation is left
                // as an empty string.
                await sourceOfActivityDay.Init(
                    domainDog,
                    monitorModelVersion: monitorVersion,
                    motivation: string.Empty,
                    sourceOfActivityDay.DefaultDate(bestDay),
                    false, sourceOfActivityDay.DefaultDate(bestDay).ToMaybe(),
                    bestDay,
                    bestDay
                );
            } 
            
            return sourceOfActivityDay;
        }

        /// <summary>
        /// Returns the model of the dog's monitor only when the lookup succeeds, a monitor is
        /// present and it is a RecognisedMonitor. A failed lookup, a missing monitor or any other
        /// monitor type gives the enum's default value.
        /// </summary>
        private async Task<MonitorModelVersion> GetMonitorModelVersion(Guid dogId)
        {
            Result<Maybe<Common.Monitors.DogMonitor>> dogMonitorResult = await _dogMonitorService.GetMonitor(dogId);

            if (dogMonitorResult.Succeeded)
            {
                return dogMonitorResult.Data.Value.SelectOrElse(
                    dogMonitor => dogMonitor.Monitor is Common.Monitors.RecognisedMonitor recognisedMonitor ? recognisedMonitor.MonitorVersion.Model : default,
                    () => default
                );
            }

            return default;
        }
        
        public async Task<Result<IEnumerable<ActivityBlock>>> GetActivityBlocksForGraph(ActivityDay bestDay, Dog dog) =>
            await _bestActivityBlockRetriever.Get(bestDay, dog);
    }
}
