/*
 * Listens to platform connectivity changes and re-raises each one as a ConnectionStatus. When the
 * network is up, a reachability probe of the API decides between Connected and NoConnectivity
 * before the event fires.
 */
using System;
using AlviVel.Common.Client;
using AlviVel.Common.Client.Interfaces;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;

namespace AlviVel.Mobile.Connections.Connectivity
{
    /// <summary>
    /// Turns platform connectivity changes into Connected, NoConnectivity (network up, API status
    /// not answering within five seconds) or Disconnected.
    /// </summary>
    public class MobileConnect : IConnect
    {
        private readonly IConfig _config;
        private readonly IConnectivity _connectivity;

        public MobileConnect(IConfig config, IConnectivity connectivity)
        {
            _config = config;
            _connectivity = connectivity;
            // Nothing is raised until the platform reports its first change after construction.
            _connectivity.ConnectivityTypeChanged += OnConnectionStateChanged;
        }

        private async void OnConnectionStateChanged(object sender, ConnectivityTypeChangedEventArgs args)
        {
            // Starting at Disconnected covers every event where the platform reports no
            // connection.
            var state = ConnectionStatus.Disconnected;
            if (args.IsConnected)
            {
                state = ConnectionStatus.Connected;
                // A failed probe of ApiBaseUrl plus "/status" within 5000 ms downgrades Connected
                // to NoConnectivity.
                if (!await _connectivity.IsReachable($"{_config.ApiBaseUrl}/status", 5000))
                    state = ConnectionStatus.NoConnectivity;
            }

            ConnectionStateChanged?.Invoke(this, new ConnectionStatusEventArgs {Status = state});
        }

        /// <summary>
        /// Reads the platform flag directly, so it can be true while the last raised status was
        /// NoConnectivity.
        /// </summary>
        public bool IsConnected => _connectivity.IsConnected;
        public event EventHandler<ConnectionStatusEventArgs> ConnectionStateChanged;
    }
}
