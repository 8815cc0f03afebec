using System;

namespace AlviVel.Common.Legacy.Logging
{
    /// <summary>
    /// Hands every entry whose level the adapter accepts to that adapter.
    /// </summary>
    public class Logger : ILogger
    {
        private readonly ILogAdapter _logAdapter;

        public Logger(ILogAdapter logAdapter)
        {
            _logAdapter = logAdapter ?? throw new ArgumentNullException(nameof(logAdapter));
        }

        /// <summary>
        /// A null entry is passed on as it is, so the adapter can report the bad call.
        /// </summary>
        public void Log(LogEntry logEntry)
        {
            if (logEntry != null && !_logAdapter.ShouldLog(logEntry.Level)) return;
            _logAdapter.Send(logEntry);
        }

        public void Log(LogLevel level, object caller, LogData logData)
        {
            Log(new LogEntry(level, caller, logData));
        }

        public void Log(LogLevel level, object caller, string message, params object[] serialisables)
        {
            Log(new LogEntry(level, caller, LogData.Create(message, serialisables)));
        }

        public void Log(LogLevel level, object caller, Exception exception, params object[] serialisables)
        {
            Log(new LogEntry(level, caller, LogData.Create(exception, serialisables)));
        }
    }
}
