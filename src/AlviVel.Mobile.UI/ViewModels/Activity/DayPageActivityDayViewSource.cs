/*
 * Activity view source for the day page, whose source pairs the day with its raw step blocks. The
 * day-page distance service given to the constructor becomes the base's distance service for this
 * tuple type, and the presence check looks only at the step blocks.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Domain;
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
    public class DayPageActivityDayViewSource : ActivityDayViewSource<(
        ActivityDay Day,
        IEnumerable<StepBlock> StepBlocks)>
    {
        public DayPageActivityDayViewSource(
            IMap mapper,
            ILocalisedDateTimeProvider dateTimeProvider,
            IPlatformTimeZone platformTimeZone,
            ITimeZoneProvider timezoneProvider,
            ILogger logger,
            IDistanceUnitService distanceUnitService,
            IDayPageDistanceService distanceService,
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
        /// The day's own step total is ignored here: a single step block, whatever its contents, is
        /// enough for the distance view model to receive its one-element marker array.
        /// </summary>
        protected override bool SourceHasDistanceData((
            ActivityDay Day,
            IEnumerable<StepBlock> StepBlocks) source) =>
            source.StepBlocks.Any();
    }
}
