/*
 * Static entry point for logging: it holds one process-wide adapter and a lazily built Logger over
 * it, and Write sends entries to that logger. SetLogAdapter and ResetToDefault swap the adapter
 * and replace the Lazy, so the logger is rebuilt on the next Write. The ReturnException helpers do
 * not use this shared logger. They log an exception at Error level through the logger passed in,
 * then hand the exception back so the caller can throw it.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Logging
{
    public static class Log
    {
        /// <summary>
        /// Static initialisers run in textual order, so this default exists before the LogAdapter
        /// property below reads it.
        /// </summary>
        private static readonly ILogAdapter DefaultLogAdapter = new LogToConsoleAdapter(new PlatformTime());

        /// <summary>
        /// The lambda reads LogAdapter when Value is first read, not when the field is declared, so
        /// it picks up whatever adapter is current at the first Write.
        /// </summary>
        private static Lazy<ILogger> _logger = new Lazy<ILogger>(() => new Logger(LogAdapter));

        private static ILogAdapter LogAdapter { get; set; } = DefaultLogAdapter;

        public static void Write(LogEntry logEntry)
        {
            if (logEntry == null) throw new ArgumentNullException(nameof(logEntry));

            // The first call builds the Logger, and later calls reuse it until the Lazy is
            // replaced.
            _logger.Value.Log(logEntry);
        }

        public static void SetLogAdapter(ILogAdapter logAdapter)
        {
            if (logAdapter == null) throw new ArgumentNullException(nameof(logAdapter));

            // A fresh Lazy is needed so the next Write builds a logger over the new adapter
            // instead of reusing the old one.
            LogAdapter = logAdapter;
            _logger = new Lazy<ILogger>(() => new Logger(LogAdapter));
        }

        public static void ResetToDefault()
        {
            LogAdapter = DefaultLogAdapter;
            // This mirrors SetLogAdapter, so the next Write builds a logger over the console
            // adapter again.
            _logger = new Lazy<ILogger>(() => new Logger(LogAdapter));
        }

        /// <summary>
        /// Builds the exception from msg through creator, for example m =&gt; new
        /// InvalidOperationException(m), and logs it with the extra objects.
        /// </summary>
        public static T ReturnException<T>(
            object sender,
            ILogger logger,
            string msg,
            Func<string, T> creator,
            params object[] serialisables)
            where T : Exception
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (msg == null) throw new ArgumentNullException(nameof(msg));
            if (creator == null) throw new ArgumentNullException(nameof(creator));
            if (serialisables == null) throw new ArgumentNullException(nameof(serialisables));

            // The exception is only created and logged here, never thrown; throwing is left to the
            // caller.
            var exception = creator(msg);

            logger.Log(
                LogEntry.Error(
                    sender,
                    LogData.Create(
                        exception,
                        serialisables)));

            return exception;
        }

        /// <summary>
        /// Overload for an exception that already exists; it logs the exception and returns the
        /// same instance.
        /// </summary>
        public static T ReturnException<T>(
            object sender,
            ILogger logger,
            T exception,
            params object[] serialisables)
            where T : Exception
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            if (serialisables == null) throw new ArgumentNullException(nameof(serialisables));

            logger.Log(
                LogEntry.Error(
                    sender,
                    LogData.Create(
                        exception,
                        serialisables)));

            return exception;
        }
    }
}
