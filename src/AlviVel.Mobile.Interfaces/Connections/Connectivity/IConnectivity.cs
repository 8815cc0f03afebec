/*
 * Contract for network state: an IsConnected flag, sequences of link types and bandwidths, and
 * async host probes whose timeouts default to 5000 ms, with port 80 as the default for the remote
 * probe. It also has events for connection and link type changes and is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Interfaces.Connections.Connectivity
{
    public interface IConnectivity : IDisposable
    {
        bool IsConnected { get; }

        Task<bool> IsReachable(string host, int msTimeout = 5000);

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);

        IEnumerable<ConnectionType> ConnectionTypes { get; }

        IEnumerable<ulong> Bandwidths { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;

        event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;
    }
}
