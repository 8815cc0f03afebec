/*
 * Network connectivity service offering a connected flag, host reachability checks, the current
 * connection types and bandwidths, and change events. It is IDisposable, so whoever owns an
 * instance must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Connectivity
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);
    public delegate void ConnectivityTypeChangedEventHandler(object sender, ConnectivityTypeChangedEventArgs e);

    public interface IConnectivity : IDisposable
    {
        bool IsConnected { get; }

        /// <summary>
        /// The timeout is in milliseconds and defaults to 5000. IsRemoteReachable below
        /// additionally takes a port that defaults to 80.
        /// </summary>
        Task<bool> IsReachable(string host, int msTimeout = 5000);

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);

        IEnumerable<ConnectionType> ConnectionTypes { get; }

        IEnumerable<ulong> Bandwidths { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;

        event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;        
    }
}
