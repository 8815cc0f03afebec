/*
 * ILogger that filters entries through the adapter's ShouldLog and sends any that pass to the
 * adapter. The overloads taking a message or an exception pass a delegate that builds the LogData
 * only after the level check passes. Every path ends in DoLog(LogEntry), which checks the level
 * again and then calls Send.
 */
using System;

namespace AlviVel.Common.Logging
{
    public class Logger : ILogger
    {
        private readonly ILogAdapter _logAdapter;

        public Logger(ILogAdapter logAdapter)
        {
            if (logAdapter == null) throw new ArgumentNullException(nameof(logAdapter));

            _logAdapter = logAdapter;
        }

        /// <summary>
        /// A prebuilt entry only goes through the level check before it is sent.
        /// </summary>
        public void Log(LogEntry logEntry)
        {
            if (logEntry == null) throw new ArgumentNullException(nameof(logEntry));

            DoLog(logEntry);
        }

        /// <summary>
        /// The LogData is already built, so the entry is created before any level check, and the
        /// caller's runtime type name becomes the sender name.
        /// </summary>
        public void Log(
            LogLevel level,
            object caller,
            LogData logData)
        {
            if (caller == null) throw new ArgumentNullException(nameof(caller));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            DoLog(
                new LogEntry(
                    level,
                    caller,
                    logData));
        }

        public void Log(
            LogLevel level,
            object caller, 
            string message,
            params object[] serialisables)
        {
            if (caller == null) throw new ArgumentNullException(nameof(caller));
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (serialisables == null) throw new ArgumentNullException(nameof(serialisables));

            DoLog(
                level,
                caller,
                () => LogData.Create(
                    message,
                    serialisables));
        }

        /// <summary>
        /// The exception's Message becomes the log message.
        /// </summary>
        public void Log(
            LogLevel level,
            object caller,
            Exception exception,
            params object[] serialisables)
        {
            if (caller == null) throw new ArgumentNullException(nameof(caller));
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            if (serialisables == null) throw new ArgumentNullException(nameof(serialisables));

            DoLog(
                level,
                caller,
                () => LogData.Create(
                    exception,
                    serialisables));
        }

        public void Log(
            LogLevel level,
            object caller,
            Exception exception,
            string message,
            params object[] serialisables)
        {
            if (caller == null) throw new ArgumentNullException(nameof(caller));
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (serialisables == null) throw new ArgumentNullException(nameof(serialisables));

            DoLog(
                level,
                caller,
                () => LogData.Create(
                    exception,
                    message,
                    serialisables));
        }

        /// <summary>
        /// The delegate is only invoked when the level passes, so suppressed levels never build a
        /// LogData or its serialiser.
        /// </summary>
        private void DoLog(
            LogLevel level,
            object caller,
            Func<LogData> createLogData)
        {
            if (!_logAdapter.ShouldLog(level))
                return;

            // This runs ShouldLog a second time in the other DoLog, so the adapter sees two checks
            // for these paths.
            DoLog(
                new LogEntry(
                    level,
                    caller,
                    createLogData()));
        }

        /// <summary>
        /// Every public overload reaches Send only through this method.
        /// </summary>
        private void DoLog(LogEntry logEntry)
        {
            if (!_logAdapter.ShouldLog(logEntry.Level))
                return;

            _logAdapter.Send(logEntry);
        }
    }
}
