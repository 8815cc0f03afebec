using System;
using AlviVel.Common.Shared.Error;
using AlviVel.Maybe;

namespace AlviVel.Common.Error
{
    /// <summary>
    /// Option class for <see cref="AlviVel.Common.Shared.Error.ErrorDefinition"/>
    /// - We use this until C# has a standard Result class, or Sum type `|`
    /// </summary>
    public static class E
    {
        /// <summary>
        /// Define an error definition
        /// </summary>
        /// <param name="shortName">The short error name</param>
        /// <param name="message">The longer-form message</param>
        public static ErrorDefinition Define(string shortName, string message) => new ErrorDefinition(shortName, message);

        /// <summary>
        /// Boolean to determine if an ErrorDefinition has an Exception
        /// </summary>
        public static bool HasException(ErrorDefinition errorDefinition) => errorDefinition is ExceptionErrorDefinition;

        /// <summary>
        /// Boolean to determine if an optional Definition has a Exception
        /// </summary>
        public static bool HasException(Maybe<ErrorDefinition> errorDefinition) =>
            errorDefinition.HasValue && HasException(errorDefinition.Value);

        /// <summary>
        /// Boolean to determine if an optional exception Definition has a Exception
        /// </summary>
        public static bool HasException(Maybe<ExceptionErrorDefinition> errorDefinition) =>
            errorDefinition.HasValue && HasException((ErrorDefinition) errorDefinition.Value);

        /// <summary>
        /// Alias for <see cref="HasException"/>, with Option method
        /// - Reads like <see cref="Maybe{T}.TryGetValue(out T)"/>
        /// </summary>
        public static bool TryGetException(ErrorDefinition errorDefinition, out Maybe<Exception> exception)
        {
            // Delegates to AssignException so both overloads report the same flag and the same
            // Maybe for a given definition.
            var (result, excep) = AssignException(errorDefinition);
            exception = excep;
            return result;
        }

        /// <summary>
        /// Alias for <see cref="HasException"/>, with Option method
        /// - Reads like <see cref="Maybe{T}.TryGetValue(out T)"/>
        /// </summary>
        public static bool TryGetException(Maybe<ErrorDefinition> errorDefinition, out Maybe<Exception> exception)
        {
            // An empty Maybe has no definition to inspect, so this reports false with Nothing
            // rather than reading Value.
            if (!errorDefinition.HasValue)
            {
                exception = Maybe<Exception>.Nothing;
                return false;
            }

            var (result, excep) = AssignException(errorDefinition.Value);
            exception = excep;
            return result;
        }

        /// <summary>
        /// Attempt to get an exception from an error definition
        /// </summary>
        public static Maybe<Exception> GetException(ErrorDefinition errorDefinition) =>
            HasException(errorDefinition)
                ? ((ExceptionErrorDefinition) errorDefinition).Exception.ToMaybe()
                : Maybe<Exception>.Nothing;

        /// <summary>
        /// The flag is true exactly when the returned Maybe holds an exception, so callers may test
        /// either one.
        /// </summary>
        private static (bool, Maybe<Exception>) AssignException(ErrorDefinition errorDefinition)
        {
            var exception = GetException(errorDefinition);
            return !exception.HasValue ? (false, exception) : (true, exception);
        }
    }
}
