/*
 * Passes the dog time-zone lookup straight through to the common getter, so the mobile interface
 * stays separate from the common one.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Timezone;

namespace AlviVel.Mobile.Utilities.Utilities
{
    /// <summary>
    /// <see cref="ITimeZoneInfoGetter"/> answered by the common <see cref="IDogTimeZoneInfoGetter"/>.
    /// </summary>
    public class TimeZoneInfoGetter : ITimeZoneInfoGetter
    {
        private readonly IDogTimeZoneInfoGetter _dogTimeZoneInfoGetter;

        public TimeZoneInfoGetter(IDogTimeZoneInfoGetter dogTimeZoneInfoGetter)
        {
            // A missing getter fails here at construction rather than at the first lookup.
            _dogTimeZoneInfoGetter = dogTimeZoneInfoGetter ?? throw new ArgumentNullException(nameof(dogTimeZoneInfoGetter));
        }

        public TimeZoneInfo GetTimeZoneInfoWtihDefaults(Dog dog) => _dogTimeZoneInfoGetter.GetDogTimeZoneInfoWithDefaults(dog);
    }
}
