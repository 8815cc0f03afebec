/*
 * Turns raw connectivity-type changes into a three-state connection status for the client layer.
 * The constructor resolves config and connectivity from the IoC container and subscribes to type
 * changes. Each change is reported as Disconnected, or as Connected unless a status probe against
 * the configured API base URL fails, in which case NoConnectivity is raised.
 */
using System;
using AlviVel.Common.Client;
using AlviVel.Common.Client.Interfaces;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Config;

namespace AlviVel.Mobile.Services.Connectivity
{
    public class MobileConnect : IConnect
    {
        private IConfig _config;
        private IConnectivity _connectivity;

        public MobileConnect()
        {
            _config = AlviVelIoC.Resolve<IConfig>();
            _connectivity = AlviVelIoC.Resolve<IConnectivity>();
            _connectivity.ConnectivityTypeChanged += OnConnectionStateChanged;
        }

        private async void OnConnectionStateChanged(object sender, ConnectivityTypeChangedEventArgs args)
        {
            var state = ConnectionStatus.Disconnected;
            if (args.IsConnected)
            {
                state = ConnectionStatus.Connected;
                // A network link alone is not enough. The API status endpoint must answer within
                // the 5000 timeout value passed here, or the state drops to NoConnectivity.
                var isAvailable = await _connectivity.IsReachable($"{_config.ApiBaseUrl}/status", 5000);
                if (!isAvailable)
                    state = ConnectionStatus.NoConnectivity;
            }

            ConnectionStateChanged?.Invoke(this, new ConnectionStatusEventArgs {Status = state});
        }

        public bool IsConnected => _connectivity.IsConnected;
        public event EventHandler<ConnectionStatusEventArgs> ConnectionStateChanged;
    }
}
