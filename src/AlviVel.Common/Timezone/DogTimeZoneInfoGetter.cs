/*
 * Picks the time zone for a dog. It asks the dog's settings to resolve a time zone through the
 * injected name converter, and uses the platform's time zone when no value comes back. Both
 * collaborators are checked for null when the object is built, so later calls can use them freely.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using static AlviVel.Maybe.MaybeReturns;

namespace AlviVel.Common.Timezone
{
    public class DogTimeZoneInfoGetter : IDogTimeZoneInfoGetter
    {
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;

        public DogTimeZoneInfoGetter(ITimeZoneNameConverter timeZoneNameConverter,
            IPlatformTimeZone platformTimeZone)
        {
            if (timeZoneNameConverter == null)
                throw new ArgumentNullException(nameof(timeZoneNameConverter));

            if (platformTimeZone == null)
                throw new ArgumentNullException(nameof(platformTimeZone));

            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
        }

        public TimeZoneInfo GetDogTimeZoneInfoWithDefaults(Dog dog)
        {
            if (dog == null)
                throw new ArgumentNullException(nameof(dog));

            // OrElse supplies the platform time zone only when the settings lookup yields no
            // value, so a dog with no usable zone still gets one.
            return dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
        }
    }
}
