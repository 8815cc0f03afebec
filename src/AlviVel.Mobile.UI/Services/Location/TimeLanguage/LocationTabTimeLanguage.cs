/*
 * Formats the location tab's status time. Recent contact gets a precise elapsed time and lost
 * contact an approximate one. Each phrase is upper-cased and inserted into its own resource format
 * string.
 */
using System;
using AlviVel.Common.Extensions;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Languages;
using static AlviVel.Common.Extensions.StringExtensions;
namespace AlviVel.Mobile.UI.Services.Location.TimeLanguage
{
    public class LocationTabTimeLanguage : ILocationTabTimeLanguage
    {
        private readonly INaturalLanguageService _naturalLanguageService;
        private const bool _useContractedLanguage = true;

        public LocationTabTimeLanguage(INaturalLanguageService naturalLanguageService)
        {
            _naturalLanguageService = naturalLanguageService;
        }

        public string GetPreciseTimeForRecentContact(UtcTime lastContacted, UtcTime utcNow)
        {
            var preciseTime = _naturalLanguageService.GetPreciseTime(new TimePeriod(lastContacted, utcNow),
                _useContractedLanguage);

            // Only the time phrase is upper-cased, not the resource text around it. The
            // parameterless ToUpper follows the current culture's casing rules.
            return StringExtensions.Format(LocationResources.TabTimeStatusUpdate, preciseTime.ToUpper());
        }

        public string GetApproximateTimeForLostContact(UtcTime lastContact, UtcTime utcNow)
        {
            // Nothing means no optional period is passed, as with the banner's lost-contact text.
            var approximateTime = _naturalLanguageService.GetApproximateTime(new TimePeriod(lastContact, utcNow),
                _useContractedLanguage,
                Maybe<TimePeriod>.Nothing);

            return StringExtensions.Format(LocationResources.TabTimeStatusUpdateOver, approximateTime.ToUpper());
        }
    }
}
