/*
 * Defines connection states and a proxy contract over a SignalR hub for live location: lifecycle
 * events, the current state, stopping, registering handlers by hub method name, and invoking hub
 * methods.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public enum ConnectionState
    {
        Connected,

        Connecting,

        Closed
    }

    public interface ILocationSignalRHubProxy
    {
        event EventHandler OnConnected;
        event EventHandler OnReconnected;
        event EventHandler OnReconnecting;
        event EventHandler OnClosed;
        event EventHandler OnConnectionStateChanged;
        
        ConnectionState ConnectionState { get; }

        Task Stop();
        
        IDisposable On<T1>(string methodName, Action<T1> handler);

        /// <summary>
        /// Reports the outcome as a bool, not a Result, and takes a cancellation token.
        /// </summary>
        Task<bool> Invoke<T>(string methodName, T data, CancellationToken cancellationToken);

        /// <summary>
        /// Nested in the interface, so code refers to it as ILocationSignalRHubProxy.ErrorCode.
        /// </summary>
        enum ErrorCode
        {
            SignalRHubNotConnected,
            FailedToConnectToPublisher
        }
    }
}
