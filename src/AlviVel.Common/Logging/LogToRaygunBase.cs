/*
 * Abstract base for Raygun log adapters that passes its time source and minimum level to
 * LogToAdapterBase and defines a nested exception type carrying a message.
 */
using System;
using AlviVel.Common.Time;
using NullGuard;

namespace AlviVel.Common.Logging
{
    public abstract class LogToRaygunBase : LogToAdapterBase
    {
        public class RaygunLogProviderWrappedException : Exception
        {
            public RaygunLogProviderWrappedException([AllowNull]string message)
            : base(message)
            {
                // The base constructor has already run when a null message throws
                // ArgumentNullException.
                if (message == null){ throw new ArgumentNullException(nameof(message), $"[NullGuard] {nameof(message)} is null."); }
            }
        }

        /// <summary>
        /// Callers that omit the level get Warn.
        /// </summary>
        protected LogToRaygunBase(ITimeNow timeNow, LogLevel minimumLogLevel = LogLevel.Warn)
        : base(timeNow, minimumLogLevel)
        {
        }
    }
}
