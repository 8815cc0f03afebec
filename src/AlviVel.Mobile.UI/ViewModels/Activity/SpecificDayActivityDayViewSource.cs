/*
 * Activity view source for a single chosen day, whose source is that day itself. The day distance
 * service given to the constructor becomes the base's distance service, and distance data counts
 * as present purely from the day's step total.
 */
using AutoMapper;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.Utilities.Utilities;

namespace AlviVel.Mobile.UI.ViewModels.Activity
{
    public class SpecificDayActivityDayViewSource : ActivityDayViewSource<ActivityDay>
    {
        public SpecificDayActivityDayViewSource(
            IMap mapper,
            ILocalisedDateTimeProvider dateTimeProvider,
            IPlatformTimeZone platformTimeZone,
            ITimeZoneProvider timezoneProvider,
            ILogger logger,
            IDistanceUnitService distanceUnitService,
            IDayDistanceService distanceService,
            IDogMonitorService dogMonitorService,
            IDevicePlatformService devicePlatformService,
            INaturalLanguageService naturalLanguageService) : base(
            mapper,
            dateTimeProvider,
            platformTimeZone,
            timezoneProvider,
            logger,
            distanceUnitService,
            distanceService,
            dogMonitorService,
            devicePlatformService, 
            naturalLanguageService)
        {
        }

        /// <summary>
        /// Any non-zero step total counts, so the distance view model gets its one-element marker
        /// array; a day with zero steps passes null instead.
        /// </summary>
        protected override bool SourceHasDistanceData(ActivityDay source) => source.TotalSteps != 0;
    }
}
