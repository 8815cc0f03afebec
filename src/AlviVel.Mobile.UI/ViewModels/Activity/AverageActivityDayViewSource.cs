/*
 * Activity view source for an averaged range, whose source is the set of days being averaged. The
 * average distance service given to the constructor becomes the base's distance service. Distance
 * data counts as present when at least one day has a non-zero step total, and an empty set counts
 * as none.
 */
using System.Collections.Generic;
using System.Linq;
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
    public class AverageActivityDayViewSource : ActivityDayViewSource<IEnumerable<ActivityDay>>
    {
        public AverageActivityDayViewSource(
            IMap mapper,
            ILocalisedDateTimeProvider dateTimeProvider,
            IPlatformTimeZone platformTimeZone,
            ITimeZoneProvider timezoneProvider,
            ILogger logger,
            IDistanceUnitService distanceUnitService,
            IAverageDistanceService distanceService,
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
        /// Any stops at the first day with steps, so the whole set is walked only when no day has
        /// any.
        /// </summary>
        protected override bool SourceHasDistanceData(IEnumerable<ActivityDay> source) =>
            source.Any(d => d.TotalSteps != 0);
    }
}
