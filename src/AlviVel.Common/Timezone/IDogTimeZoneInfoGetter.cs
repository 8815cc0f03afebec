/*
 * Returns a TimeZoneInfo for the given Dog, with defaults applied.
 */
using AlviVel.Common.Domain;
using System;

namespace AlviVel.Common.Timezone
{
    public interface IDogTimeZoneInfoGetter
    {
        TimeZoneInfo GetDogTimeZoneInfoWithDefaults(Dog dog);
    }
}
