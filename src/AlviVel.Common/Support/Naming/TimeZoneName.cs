using System;
using System.Runtime.InteropServices;
using AlviVel.Common.Extensions;
using AlviVel.Common.Timezone;
using AlviVel.Maybe;

namespace AlviVel.Common.Support.Naming
{
    /// <summary>
    ///     Representation of a time zone name using semantics commonly used by Meteor.
    /// </summary>
    public class TimeZoneName : NonEmptyString
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">The string value to initialise the instance to.</param>
        /// <exception cref="ArgumentNullException">Thrown when the string is null.</exception>
        /// <remarks>Prefer the use of the IsTimeZoneName bool function when building instances on this type.</remarks>
        public TimeZoneName(string value) : base(value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
        }

        /// <summary>
        ///     Converts the time zone name to one which is OS friendly (e.g. on Windows).
        /// </summary>
        /// <param name="timeZoneNameConverter">Converter which handles OS specific logic of transforming time zone names.</param>
        /// <returns>OS specific time zone name.</returns>
        /// <exception cref="ArgumentNullException">Thrown when converter is null.</exception>
        public Maybe<TimeZoneInfo> ToTimeZoneInfo(ITimeZoneNameConverter timeZoneNameConverter)
        {
            if (timeZoneNameConverter == null)
            {
                throw new ArgumentNullException(nameof(timeZoneNameConverter));
            }

            // An unrecognised name gives Nothing rather than an exception.
            if (!timeZoneNameConverter.IsConvertibleTimeZoneName(Value))
            {
                return Maybe<TimeZoneInfo>.Nothing ??
                       throw new InvalidOperationException(
                           "[NullGuard] Return value of method 'AlviVel.Maybe.Maybe`1<System.TimeZoneInfo> AlviVel.Common.Support.Naming.TimeZoneName::ToTimeZoneInfo(AlviVel.Common.Timezone.ITimeZoneNameConverter)' is null.");
            }

            // Only Windows uses the converted name. Other platforms look up the stored name
            // directly. FindSystemTimeZoneById throws when no zone has that id, so a lookup
            // failure ends in an exception, not Nothing.
            return (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                       ? TimeZoneInfo.FindSystemTimeZoneById(timeZoneNameConverter.ConvertTimeZoneName(Value))
                       : TimeZoneInfo.FindSystemTimeZoneById(Value)).ToMaybe() ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Maybe.Maybe`1<System.TimeZoneInfo> AlviVel.Common.Support.Naming.TimeZoneName::ToTimeZoneInfo(AlviVel.Common.Timezone.ITimeZoneNameConverter)' is null.");
        }
    }
}
