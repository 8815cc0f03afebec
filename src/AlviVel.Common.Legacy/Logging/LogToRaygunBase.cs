/*
 * Base for adapters that pass log entries to Raygun. Logger asks ShouldLog whether an entry's
 * level passes, then calls Send, which subclasses implement and which can use PrepareCustomData to
 * build the string payload.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Logging
{
    /// <summary>
    /// Legacy-entry counterpart of AlviVel.Common.Logging.LogToRaygunBase: builds the key/value
    /// payload Raygun receives and drops entries below the minimum level.
    /// </summary>
    public abstract class LogToRaygunBase : ILogAdapter
    {
        public class RaygunLogProviderWrappedException : Exception
        {
            /// <summary>
            /// A null message fails with ArgumentNullException before the base Exception
            /// constructor runs.
            /// </summary>
            public RaygunLogProviderWrappedException(string message)
                : base(message ?? throw new ArgumentNullException(nameof(message)))
            {
            }
        }

        private readonly ITimeNow _timeNow;
        private readonly LogLevel _minimumLogLevel;

        protected LogToRaygunBase(ITimeNow timeNow, LogLevel minimumLogLevel = LogLevel.Warn)
        {
            _timeNow = timeNow;
            _minimumLogLevel = minimumLogLevel;
        }

        /// <summary>
        /// Virtual, so a subclass can add keys or change values before sending.
        /// </summary>
        public virtual IDictionary<string, string> PrepareCustomData(LogEntry logEntry)
        {
            // Logger passes a null entry on without filtering, so that case fails here.
            if (logEntry == null) throw new ArgumentNullException(nameof(logEntry));

            // createdAtUtc is when the payload is built, read from the injected clock, not a time
            // stored on the entry.
            return new Dictionary<string, string>
            {
                { "sender", logEntry.SenderName },
                { "message", logEntry.Data.MessageOrEmpty },
                { "data", logEntry.Data.SeralisedDataOrEmpty },
                { "createdAtUtc", _timeNow.UtcNow.ToString() }
            };
        }

        /// <summary>
        /// Compares the enum's underlying values: a level passes when its value is at or above the
        /// minimum's, which is Warn unless the constructor is given another.
        /// </summary>
        public bool ShouldLog(LogLevel level) => level >= _minimumLogLevel;

        public abstract void Send(LogEntry logEntry);
    }
}
