/*
 * Adapts SignalR client logging to the app's logger. Every level reports as enabled, a fixed set
 * of event ids is dropped, and each remaining call becomes a LogData written at a mapped severity.
 */
using System;
using System.Linq;
using AlviVel.Common.Logging;
using Microsoft.Extensions.Logging;
using AlviVel.Common.Error;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    using LogLevel = Microsoft.Extensions.Logging.LogLevel;
    public class SignalRLoggerShim : ISignalRLoggerShim, Microsoft.Extensions.Logging.ILogger
    {
        /// <summary>
        /// Events whose EventId.Id appears here are discarded before any formatting.
        /// </summary>
        private static int[] _ignoredEventIds =
        {
            10,
            11,
            15,
            69,
            50
        };
        
        private readonly AlviVel.Common.Logging.ILogger _logger;
        
        public SignalRLoggerShim(AlviVel.Common.Logging.ILogger logger) => _logger = logger;
        
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, 
            Exception exception, Func<TState, Exception, string> formatter)
        {
            if (_ignoredEventIds.Contains(eventId.Id))
                return;
            
            // Without an exception, the formatter still receives a non-null Exception with an
            // empty message, and the resulting LogData carries no exception.
            var data = exception != null
                ? LogData.Create(exception, formatter(state, exception), eventId, state, exception)
                : LogData.Create(formatter(state, new Exception((string.Empty))), eventId, state);
            
            // Critical becomes Fatal, both Error and Warning become Warn, and Trace and any other
            // level become Info.
            _logger.Log(logLevel switch
            {
                LogLevel.Critical => LogEntry.Fatal(this, data),
                LogLevel.Debug => LogEntry.Debug(this, data),
                LogLevel.Error => LogEntry.Warn(this, data),
                LogLevel.Information => LogEntry.Info(this, data),
                LogLevel.Trace => LogEntry.Info(this, data),
                LogLevel.Warning => LogEntry.Warn(this, data),
                _ => LogEntry.Info(this, data)
            });
        }
        
        /// <summary>
        /// Filtering happens only by event id in Log, so no level is ever turned off.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) => true;
        
        public IDisposable BeginScope<TState>(TState state) => null;
    }
}
