/*
 * Logging entry point taking a prebuilt entry, or a level and caller with data, a message or an
 * exception plus extra objects.
 */
using System;

namespace AlviVel.Common.Legacy.Logging
{
    public interface ILogger
    {
        void Log(LogEntry logEntry);
        void Log(LogLevel level, object caller, LogData logData);
        void Log(LogLevel level, object caller, string message, params object[] serialisables);
        void Log(LogLevel level, object caller, Exception exception, params object[] serialisables);
    }
}
