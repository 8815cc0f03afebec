/*
 * A logging contract that takes a prepared entry, or a level and caller with structured data, a
 * message, an exception or both, plus serialisable extras.
 */
using System;

namespace AlviVel.Common.Logging
{
    public interface ILogger
    {
        void Log(LogEntry logEntry);
        void Log(LogLevel level, object caller, LogData logData);
        void Log(LogLevel level, object caller, string message, params object[] serialisables);     
        void Log(LogLevel level, object caller, Exception exception, params object[] serialisables);
        void Log(LogLevel level, object caller, Exception exception, string message, params object[] serialisables);
    }
}
