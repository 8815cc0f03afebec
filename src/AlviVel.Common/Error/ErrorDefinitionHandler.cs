using System;
using System.Linq;
using System.Runtime.CompilerServices;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Error
{
    /// <summary>
    /// A helper class to be used debug use cases, when an error definition is not expected.
    /// - Will throw an exception after it is logged
    /// - Usually used for in consistency checks
    /// </summary>
    public static class ErrorDefinitionHandler
    {
        /// <summary>
        /// <see cref="LogAndThrowOnFail"/>
        /// Throws on error if the error definitions match one of the <paramref name="unacceptableDefinitions"/>
        /// </summary>
        public static void ThrowOn(ErrorDefinition errorDefinition, ILogger logger, params ErrorDefinition[] unacceptableDefinitions)
        {
            // The predicate is true for anything outside the list, so with no unacceptable
            // definitions given this never throws.
            LogAndThrowOnFail(
                logger,
                errorDefinition,
                definition => !unacceptableDefinitions.Contains(definition),
                "ThrowOn");
        }

        /// <summary>
        /// The main workhorse of this class, accepts a logger, a function that determines if the error is okay, [the caller]
        /// NOTE: It is recommended to use <paramref name="function"/> with currying to make the function more readable
        /// i.e. definition => acceptedDefinitions.Contains(definition)
        /// </summary>
        /// <exception cref="ErrorDefinitionException"></exception>
        private static void LogAndThrowOnFail(
            ILogger logger,
            ErrorDefinition errorDefinition,
            Func<ErrorDefinition, bool> function,
            [CallerMemberName] string caller = ""
            )
        {   
            // Returns if function runs correctly, the intention is to define the unacceptable errors
            // but this could be used for a map to throw on.
            if (function(errorDefinition)) return;
            // The warning is logged before the throw so the rejected definition is recorded even
            // if the exception is swallowed further up.
            var logData = LogData.Create(ErrorDefinitionException.BaseMessage, errorDefinition);
            // The caller name defaults through CallerMemberName, so an entry reads like
            // "ErrorDefinitionHandler.ThrowOn".
            logger.Log(LogEntry.Warn($"ErrorDefinitionHandler.{caller}", logData));
            throw new ErrorDefinitionException(errorDefinition);
        }
    }
}
