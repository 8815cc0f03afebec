// Stands in for the Android head's NetworkConnectivity (AlviVel.Mobile.Droid): the machine's network interfaces (System.Net.NetworkInformation); loopback counts, so the server stand-in on 127.0.0.1 is reachable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;

namespace AlviVel.Mobile.Headless.Services
{
    /// <summary>
    /// Connected while any interface is up; a change of the machine's addresses is reported as a
    /// connectivity change.
    /// </summary>
    public class HeadlessConnectivity : IConnectivity
    {
        private bool _disposed;

        public HeadlessConnectivity()
        {
            NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;

        /// <summary>The device's network switch (the host's `device network on|off`): off, nothing is connected.</summary>
        public static bool NetworkEnabled { get; set; } = true;

        public bool IsConnected => NetworkEnabled && UpInterfaces().Any();

        public IEnumerable<ConnectionType> ConnectionTypes => UpInterfaces().Select(ToConnectionType).Distinct().ToList();

        /// <summary>
        /// Speed of each interface that is up and reports one, in bits per second.
        /// </summary>
        public IEnumerable<ulong> Bandwidths => UpInterfaces().Where(i => i.Speed > 0).Select(i => (ulong)i.Speed).ToList();

        /// <summary>
        /// A URL is checked by connecting to its host and port; a bare host name by a ping.
        /// </summary>
        public async Task<bool> IsReachable(string host, int msTimeout = 5000)
        {
            if (string.IsNullOrWhiteSpace(host) || !IsConnected)
                return false;

            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
                return await IsRemoteReachable(uri.Host, uri.Port, msTimeout);

            try
            {
                using (var ping = new Ping())
                    return (await ping.SendPingAsync(host, msTimeout)).Status == IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when a TCP connection to the host and port opens within the timeout.
        /// </summary>
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (string.IsNullOrWhiteSpace(host) || !IsConnected)
                return false;

            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
                host = uri.Host;

            try
            {
                using (var client = new TcpClient())
                {
                    var connect = client.ConnectAsync(host, port);
                    var finished = await Task.WhenAny(connect, Task.Delay(msTimeout));
                    return finished == connect && !connect.IsFaulted && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
            NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
        }

        private void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            var isConnected = IsConnected;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
            ConnectivityTypeChanged?.Invoke(this, new ConnectivityTypeChangedEventArgs
            {
                IsConnected = isConnected,
                ConnectionTypes = ConnectionTypes
            });
        }

        private static IEnumerable<NetworkInterface> UpInterfaces()
            => NetworkInterface.GetAllNetworkInterfaces().Where(i => i.OperationalStatus == OperationalStatus.Up);

        private static ConnectionType ToConnectionType(NetworkInterface networkInterface)
        {
            switch (networkInterface.NetworkInterfaceType)
            {
                case NetworkInterfaceType.Wireless80211: return ConnectionType.WiFi;
                case NetworkInterfaceType.Wwanpp:
                case NetworkInterfaceType.Wwanpp2: return ConnectionType.Cellular;
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.GigabitEthernet:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.FastEthernetFx: return ConnectionType.Desktop;
                default: return ConnectionType.Other;
            }
        }
    }
}
