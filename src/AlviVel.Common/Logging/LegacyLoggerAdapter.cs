/*
 * Adapts the legacy logging interface onto the newer logger. Each overload converts the legacy
 * level by its enum name and forwards the call. The entry overload builds a full LogEntry from the
 * legacy sender and data. The other overloads pass the caller, message, exception and
 * serialisables straight through. Legacy log data becomes a new LogData that keeps its message and
 * any exception.
 */
using System;
using LegacyLogging = AlviVel.Common.Legacy.Logging;

namespace AlviVel.Common.Logging
{
    /// <summary>
    /// Lets the legacy client classes write to this logger; levels map by name.
    /// </summary>
    public class LegacyLoggerAdapter : LegacyLogging.ILogger
    {
        private readonly ILogger _logger;

        public LegacyLoggerAdapter(ILogger logger)
        {
            // The logger is required up front, so later Log calls never meet a null target.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void Log(LegacyLogging.LogEntry logEntry)
        {
            if (logEntry == null) throw new ArgumentNullException(nameof(logEntry));

            // A legacy entry with no sender name is logged under the adapter's own class name.
            _logger.Log(LogEntry.Create(ToLevel(logEntry.Level), logEntry.SenderName ?? nameof(LegacyLoggerAdapter), ToLogData(logEntry.Data)));
        }

        public void Log(LegacyLogging.LogLevel level, object caller, LegacyLogging.LogData logData)
        {
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            _logger.Log(ToLevel(level), caller, ToLogData(logData));
        }

        /// <summary>
        /// Message and arguments pass through unchanged, with no null checks here.
        /// </summary>
        public void Log(LegacyLogging.LogLevel level, object caller, string message, params object[] serialisables)
        {
            _logger.Log(ToLevel(level), caller, message, serialisables);
        }

        public void Log(LegacyLogging.LogLevel level, object caller, Exception exception, params object[] serialisables)
        {
            _logger.Log(ToLevel(level), caller, exception, serialisables);
        }

        private static LogLevel ToLevel(LegacyLogging.LogLevel level)
        {
            // The level is matched by name through Enum.Parse. A legacy level whose name has no
            // member in LogLevel throws ArgumentException instead of mapping to a default.
            return (LogLevel)Enum.Parse(typeof(LogLevel), level.ToString());
        }

        /// <summary>
        /// The legacy data is already serialised, so it is carried over as one string, or left out
        /// when empty.
        /// </summary>
        private static LogData ToLogData(LegacyLogging.LogData logData)
        {
            var serialised = logData.SeralisedDataOrEmpty;
            var serialisables = string.IsNullOrEmpty(serialised) ? new object[0] : new object[] { serialised };

            // HasException picks the overload, so an exception is passed on only when the legacy
            // data reports one.
            return logData.HasException
                ? LogData.Create(logData.ExceptionOrNull, logData.MessageOrEmpty, serialisables)
                : LogData.Create(logData.MessageOrEmpty, serialisables);
        }
    }
}
