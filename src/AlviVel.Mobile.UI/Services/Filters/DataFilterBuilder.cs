using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Filters
{
    /// <summary>
    /// Dates are the dog's own: today is taken in the dog's time zone, or the device's when the dog
    /// has none. A look-back of N days covers N days ending today; with no look-back the range starts
    /// on the dog's date of birth.
    /// </summary>
    public class DataFilterBuilder : IDataFilterBuilder
    {
        private readonly ITimeNow _timeNow;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;

        public DataFilterBuilder(ITimeNow timeNow, ITimeZoneNameConverter timeZoneNameConverter, IPlatformTimeZone platformTimeZone)
        {
            _timeNow = timeNow;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
        }

        public DataFilter Build(Dog domainDog, Maybe<int> numberOfDaysToLookBackMaybe)
        {
            var dogTimeZone = domainDog.Settings.TimeZoneInfo(_timeZoneNameConverter);
            var today = _timeNow.DateNow(dogTimeZone.HasValue ? dogTimeZone.Value : _platformTimeZone.PlatformTimeZone);

            var from = numberOfDaysToLookBackMaybe.HasValue
                ? today.AddDays(-(numberOfDaysToLookBackMaybe.Value - 1))
                : domainDog.DateOfBirth.Date;

            return new DataFilter(from, today);
        }
    }
}
