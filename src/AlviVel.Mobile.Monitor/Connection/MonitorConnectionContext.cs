/*
 * Runs a caller's script against a freshly connected monitor and disconnects afterwards whenever a
 * connection was obtained. Cancellation and timeouts are turned into caller-supplied result
 * values. A per-instance counter tracks overlapping calls and logs an error when more than one is
 * active.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Monitor.Status;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal class MonitorConnectionContext : IMonitorConnectionContext
    {
        /// <summary>
        /// Raised before connecting and lowered in finally, so it counts calls made through this
        /// instance that have not yet finished.
        /// </summary>
        private int activeConnections;

        private readonly IMonitorConnector _connector;
        private readonly ILogger _logger;

        public MonitorConnectionContext(
            IMonitorConnector connector,
            ILogger logger)
        {
            _connector = connector;
            _logger = logger;
        }

        public async Task<T> WithConnection<T>(
            CancellationToken cancellationToken,
            IStatusUpdater statusUpdater,
            T cancelled,
            T timeout,
            Func<IMonitorConnection, Task<T>> script
        )
        {
            IMonitorConnection? monitorConnection = null;
            try
            {
                try
                {
                    activeConnections++;
                    if (activeConnections > 1)
                    {
                        _logger.Log(LogEntry.Error(this, LogData.Create($"Multiple active bluetooth connections. Count: {activeConnections}")));
                    }
                    var maybeMonitorConnection = await _connector.Connect(statusUpdater, cancellationToken);

                    // An empty result from the connector yields the cancelled value.
                    // monitorConnection stays null, so finally skips Disconnect.
                    if (!maybeMonitorConnection.HasValue)
                    {
                        return cancelled;
                    }

                    monitorConnection = maybeMonitorConnection.Value;

                    return await script(monitorConnection);
                }
                catch (TaskCanceledException)
                {
                    // Only TaskCanceledException maps to cancelled. Any other exception type
                    // propagates to the caller after the finally block runs.
                    return cancelled;
                }
                catch (TimeoutException timeoutException)
                {
                    // Timeouts from either the connector or the script set the status to Error,
                    // are logged, and return the timeout value.
                    statusUpdater.UpdateStatus(Monitor.Status.Status.Error);
                    _logger.Log(LogEntry.Error(this, LogData.Create(timeoutException)));
                    return timeout;
                }
            }
            finally
            {
                // After a timeout too: Disconnect bounds its write and always closes the device link.
                if (monitorConnection != null)
                {
                    await monitorConnection.Disconnect();
                }
                activeConnections--;
            }
        }
    }
}
