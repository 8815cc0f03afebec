/*
 * Produces the lost-dog modal's time texts: how long ago the monitor's position was fixed, and,
 * while GPS turns on, a countdown to the next expected message. Each method measures a TimePeriod
 * between two UTC times and has the natural-language service phrase it in contracted form. The
 * phrase is upper-cased and placed into a resource format string.
 */
using System;
using AlviVel.Common.Extensions;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Languages;
using static AlviVel.Common.Extensions.StringExtensions;
namespace AlviVel.Mobile.UI.Services.Location.TimeLanguage
{
    public class LocationTimeLanguage : ILocationTimeLanguage
    {
        private readonly INaturalLanguageService _naturalLanguageService;
        private const bool _useContractedLanguage = true;

        public LocationTimeLanguage(INaturalLanguageService naturalLanguageService)
        {
            _naturalLanguageService = naturalLanguageService;
        }

        /// <summary>
        /// A fix 3 seconds old or less counts as live. For example, 2 seconds shows the
        /// live-location text, while 4 seconds shows the located-ago text with the precise time. A
        /// negative difference is also &lt;= 3, so it counts as live.
        /// </summary>
        public string GetTimeForLocatedMonitor(UtcTime lastGpsFix, UtcTime timeNow) =>
            (timeNow - lastGpsFix).TotalSeconds <= 3
                ? LocationResources.LostDogModalLiveLocation
                : StringExtensions.Format(LocationResources.LostDogModalLocatedAgo,
                    _naturalLanguageService.GetPreciseTime(new TimePeriod(lastGpsFix, timeNow), _useContractedLanguage).ToUpper());

        /// <summary>
        /// Same located-ago format as above, but with approximate wording and no live-location
        /// threshold.
        /// </summary>
        public string GetApproximateTimeSinceGpsFix(UtcTime lastGpsFix, UtcTime timeNow)
        {
            var approximateTime = _naturalLanguageService.GetApproximateTime(new TimePeriod(lastGpsFix, timeNow),
                _useContractedLanguage,
                Maybe<TimePeriod>.Nothing);

            return StringExtensions.Format(LocationResources.LostDogModalLocatedAgo, approximateTime.ToUpper());
        }

        public GpsTransitionIndicatorHeadingSection GetTurningOnHeadingSection(UtcTime timeNow,
            UtcTime nextMessageExpectedAt)
        {
            // Measured from now forward to the time the next message is expected.
            var untilNextMessageExpected = new TimePeriod(timeNow, nextMessageExpectedAt);

            // One second or more left gives CountingDown with the precise remaining time, for
            // example 12 seconds. Less than a second, for example 0.5, gives ContactSurpassed.
            return untilNextMessageExpected.TotalSeconds >= 1
                ? new GpsTransitionIndicatorHeadingSection.CountingDown(
                    StringExtensions.Format(LocationResources.LostDogModalTurningOnStatus,
                        _naturalLanguageService.GetPreciseTime(untilNextMessageExpected, _useContractedLanguage).ToUpper()))
                : new GpsTransitionIndicatorHeadingSection.ContactSurpassed();
        }
    }
}
