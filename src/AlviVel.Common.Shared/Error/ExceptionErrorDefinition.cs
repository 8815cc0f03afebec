/*
 * Wraps a caught exception in an error with a fixed short name, so every such definition equals
 * every other, whatever exception it holds.
 */
using System;

namespace AlviVel.Common.Shared.Error
{
    public class ExceptionErrorDefinition : ErrorDefinition
    {
        readonly Exception _exception;

        public ExceptionErrorDefinition(Exception exception)
            : base("UnhandledException", "An unhandled exception occurred.")
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            _exception = exception;
        }

        public Exception Exception => _exception;
    }
}
