/*
 * Wraps a SignalR hub connection from the injected builder and mirrors its reconnecting,
 * reconnected and closed events into a ConnectionState property and public events. Invoke starts
 * the connection on demand and waits up to a minute for it to connect before sending the call.
 * Ordinary failures make Invoke return false rather than throw, but cancellation still propagates.
 * When the connection closes, the Closed handler restarts it unless Stop has set the stop flag,
 * and the next Invoke clears that flag again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using AlviVel.Common.Logging;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public class LocationSignalRProxy : ILocationSignalRHubProxy
    {
        private readonly ILogger _logger;
        private readonly HubConnection _connection;
        /// <summary>
        /// Shared by Stop, Invoke and the Closed handler, which can run on different threads;
        /// volatile makes each read see the latest write.
        /// </summary>
        private volatile bool _stopRequested;

        public event EventHandler OnReconnected;
        public event EventHandler OnReconnecting;
        public event EventHandler OnConnected;
        public event EventHandler OnClosed;
        public event EventHandler OnConnectionStateChanged;

        /// <summary>
        /// Set only inside this class: Connecting while reconnecting, Connected after a reconnect
        /// or a successful start in Invoke, and Closed on close.
        /// </summary>
        public ConnectionState ConnectionState { get; private set; }

        public LocationSignalRProxy(ISignalRHubConnectionBuilder connectionBuilder, ILogger logger)
        {
            _logger = logger;

            _connection = connectionBuilder.Build();

            _connection.Reconnecting += _ =>
            {
                _logger.Log(LogEntry.Info(this, LogData.Create("Connection to hub is now reconnecting.",
                    _connection.ConnectionId)));

                // The state is updated before the events fire so handlers read the new value.
                ConnectionState = ConnectionState.Connecting;

                OnConnectionStateChanged?.Invoke(this, EventArgs.Empty);
                OnReconnecting?.Invoke(this, EventArgs.Empty);

                return Task.CompletedTask;
            };

            _connection.Reconnected += s =>
            {
                _logger.Log(LogEntry.Info(this, LogData.Create("Connection to hub has reconnected.", s)));

                ConnectionState = ConnectionState.Connected;

                OnConnectionStateChanged?.Invoke(this, EventArgs.Empty);
                OnReconnected?.Invoke(this, EventArgs.Empty);
                
                return Task.CompletedTask;
            };

            _connection.Closed += async error =>
            {
                // Basically, every time the connection errors (between server and client) this event will fire. The only reason that we
                // are trying to restart the connection is that
                // - There is no indication as to whether or not the connection has actually closed, or just been interrupted
                //   so, we use the .Net Async Connection reties to keep the connection open continuously if (when) the connection errors.
                // - After the reconnect, when the error handling is complete, the connection state does not resume to being open. We could
                //   attempt to track this manually somehow, but this just works.

                ConnectionState = ConnectionState.Closed;

                OnConnectionStateChanged?.Invoke(this, EventArgs.Empty);
                OnClosed?.Invoke(this, EventArgs.Empty);

                // Restarts only when the close did not come from Stop; the restart has no
                // cancellation token, so it is bounded only by StartAsync and the one-minute wait.
                if (!_stopRequested)
                    await TryStartConnection(CancellationToken.None);
            };
        }

        public IDisposable On<T1>(string methodName, Action<T1> handler)
        {
            return _connection.On(methodName, handler);
        }

        public async Task<bool> Invoke<T>(string methodName, T data, CancellationToken cancellationToken)
        {
            try
            {
                // Clearing the flag turns auto-restart back on after an earlier Stop, since a
                // caller is asking to use the connection again.
                _stopRequested = false;

                if (await TryStartConnection(cancellationToken))
                {
                    // A fresh StartAsync raises no Reconnected event, so without this the property
                    // could stay at an older value such as Closed.
                    if (ConnectionState != ConnectionState.Connected)
                    {
                        ConnectionState = ConnectionState.Connected;

                        OnConnectionStateChanged?.Invoke(this, EventArgs.Empty);
                    }

                    await _connection.InvokeAsync(methodName, data, cancellationToken);

                    return true;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so callers can tell it apart from failure; any other
                // exception is logged and the method returns false.
                throw;
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Failed to invoke action on Hub", methodName, data)));
            }

            return false;
        }

        private async Task<bool> TryStartConnection(CancellationToken token)
        {
            // StartAsync is only called from Disconnected; if a start or reconnect is already in
            // progress, the method just waits for it.
            if (_connection.State == HubConnectionState.Disconnected)
                await _connection.StartAsync(cancellationToken: token);

            var success = await WaitForConnection(token);

            return success;
        }

        private async Task<bool> WaitForConnection(CancellationToken token)
        {
            if (_connection.State == HubConnectionState.Connected)
                return true;

            return await Wait(TimeSpan.FromMinutes(1), token);
        }

        /// <summary>
        /// Polls the connection state once a second, up to 60 polls for one minute; for example, a
        /// connection that is up on the third poll logs "Connected at: 00:00:03". The token is
        /// checked before each delay and is not passed to Task.Delay, so a cancel returns false
        /// within about a second and does not throw.
        /// </summary>
        private async Task<bool> Wait(TimeSpan maximumWaitTime, CancellationToken token)
        {
            var timeSpentSoFar = TimeSpan.FromSeconds(0);
            var checkingInterval = TimeSpan.FromSeconds(1);

            _logger.Log(LogEntry.Info(this, LogData.Create("Waiting for connection to Hub to complete")));

            while (timeSpentSoFar < maximumWaitTime)
            {
                if (token.IsCancellationRequested)
                    return false;

                // Check the state every now and then
                await Task.Delay(checkingInterval);
                timeSpentSoFar = timeSpentSoFar.Add(checkingInterval);

                if (_connection.State == HubConnectionState.Connected)
                {
                    _logger.Log(LogEntry.Info(this, LogData.Create($"Connected at: {timeSpentSoFar}")));

                    return true;
                }

                _logger.Log(LogEntry.Info(this, LogData.Create($"Not connected after: {timeSpentSoFar}")));
            }

            _logger.Log(LogEntry.Info(this,
                LogData.Create($"Connection to Hub did not complete within the specified time of: [{maximumWaitTime}]")));

            return false;
        }

        public async Task Stop()
        {
            // The flag is set before StopAsync so that the Closed event raised by stopping does
            // not trigger a restart.
            _stopRequested = true;
            await _connection.StopAsync();
        }
    }
}
