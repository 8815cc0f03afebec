using System;
using AlviVel.Common.Domain;

namespace AlviVel.Mobile.Utilities.Utilities
{
    public interface ITimeZoneInfoGetter
    {
        /// <summary>
        /// The dog's own time zone, or the device's when the dog has none that can be used.
        /// </summary>
        TimeZoneInfo GetTimeZoneInfoWtihDefaults(Dog dog);
    }
}
