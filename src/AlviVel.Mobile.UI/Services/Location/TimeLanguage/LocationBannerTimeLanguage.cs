/*
 * Builds banner texts saying how long ago a monitor was last active or lost contact. The
 * natural-language service phrases each period approximately, in contracted form, and the result
 * is inserted into a resource format string.
 */
using AlviVel.Common.Extensions;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Languages;
using static AlviVel.Maybe.MaybeConversions;
namespace AlviVel.Mobile.UI.Services.Location.TimeLanguage
{
    public class LocationBannerTimeLanguage : ILocationBannerTimeLanguage
    {
        private readonly INaturalLanguageService _naturalLanguageService;
        private const bool _useContractedLanguage = true;

        public LocationBannerTimeLanguage(INaturalLanguageService naturalLanguageService) =>
            _naturalLanguageService = naturalLanguageService;

        /// <summary>
        /// Measures from the last activity message to now. One minute is passed to the service as
        /// its optional period.
        /// </summary>
        public string GetApproximateTimeSinceLastActivityMessage(UtcTime timeOfLastActivityMessage, UtcTime timeNow)
        {
            var period = new TimePeriod(timeOfLastActivityMessage, timeNow);

            var approximateTime = _naturalLanguageService.GetApproximateTime(period, _useContractedLanguage,
                TimePeriod.FromMinutes(1).ToMaybe());

            // Periods under one minute use the just-now format. For example, 40 seconds picks
            // ActivityBannerRecentContactJustNowFormatString and 5 minutes picks the regular
            // format. Both get the approximate text as their argument.
            return (period.TotalMinutes < 1
                    ? LocationResources.ActivityBannerRecentContactJustNowFormatString
                    : LocationResources.ActivityBannerRecentContactFormatString)
                .Format(approximateTime);
        }

        public string GetApproximateTimeSinceDeviceLostContact(UtcTime lastPhoneHome, UtcTime timeNow)
        {
            var formatString = LocationResources.ActivityBannerLostContactFormatString;
            // Passes Nothing as the optional period, where the activity message passes one minute.
            var approximateTime = _naturalLanguageService.GetApproximateTime(new TimePeriod(lastPhoneHome, timeNow),
                _useContractedLanguage,
                Maybe<TimePeriod>.Nothing);

            return formatString.Format(approximateTime);
        }
    }
}
