using System;

namespace AlviVel.Common.Shared.Validation
{
    /// <summary>
    /// Thrown when an object reports itself invalid; still an InvalidOperationException for older
    /// handlers.
    /// </summary>
    public class ValidationException : InvalidOperationException
    {
        public ValidationException(string message) : base(message)
        {
        }
    }
}
