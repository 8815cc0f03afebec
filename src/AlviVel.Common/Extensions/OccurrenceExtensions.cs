/*
 * Converts occurrences between typed and `object`-valued forms. Each returns a new `Occurrence<T>`
 * with the same time and value, except `ToOccurrenceObject`, which returns the same instance.
 */
using AlviVel.Common.Shared;
using AlviVel.Common.Support;
using System;

namespace AlviVel.Common.Extensions
{
    public static class OccurrenceExtensions
    {
        [return: NoNullReturnValue]
        public static Occurrence<T> CastValue<T>([NoNullArgument] this IOccurrence<object> occurrenceObj)
        {
            // This explicit cast throws `InvalidCastException` when the stored value is not a `T`.
            return new Occurrence<T>(occurrenceObj.Time, (T)occurrenceObj.Value);
        }

        [return: NoNullReturnValue]
        public static Occurrence<T> CastValue<T>([NoNullArgument] this IOccurrence<T> occurrenceObj)
        {
            return new Occurrence<T>(occurrenceObj.Time, occurrenceObj.Value);
        }

        [return: NoNullReturnValue]
        public static IOccurrence<object> ToOccurrenceObject<T>([NoNullArgument] this IOccurrence<T> occurrence)
        {
            // This succeeds only if the runtime object also implements `IOccurrence<object>`.
            // Otherwise it throws, with the type's full name as the message.
            if (occurrence is IOccurrence<object> occurrenceObj) return occurrenceObj;
            throw new InvalidCastException(occurrence.GetType().FullName);
        }
    }
}
