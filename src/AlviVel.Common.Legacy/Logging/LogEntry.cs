/*
 * Builds log records whose level, sender name and data are fixed at construction; the static
 * helpers only fix the level and forward to the constructor.
 */
using System;

namespace AlviVel.Common.Legacy.Logging
{
    /// <summary>
    /// One log record: its level, the type name of the object that logged it, and its data.
    /// </summary>
    public class LogEntry
    {
        public LogEntry(LogLevel level, object sender, LogData data)
        {
            Level = level;
            // A null sender falls back to the text "LogEntry", so SenderName is never null; a
            // sender of type Logger gives "Logger".
            SenderName = sender?.GetType().Name ?? nameof(LogEntry);
            // Data is required because readers such as LogToRaygunBase.PrepareCustomData use its
            // members without checking for null.
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public LogLevel Level { get; }

        public string SenderName { get; }

        public LogData Data { get; }

        public static LogEntry Debug(object sender, LogData data) => new LogEntry(LogLevel.Debug, sender, data);

        /// <summary>
        /// Only Debug has a string overload; it wraps the message with LogData.Create.
        /// </summary>
        public static LogEntry Debug(object sender, string message) => Debug(sender, LogData.Create(message));

        public static LogEntry Warn(object sender, LogData data) => new LogEntry(LogLevel.Warn, sender, data);

        public static LogEntry Error(object sender, LogData data) => new LogEntry(LogLevel.Error, sender, data);

        public static LogEntry Fatal(object sender, LogData data) => new LogEntry(LogLevel.Fatal, sender, data);
    }
}
