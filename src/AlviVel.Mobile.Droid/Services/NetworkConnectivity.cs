/*
 * Adapts Xamarin.Essentials connectivity to the app's IConnectivity. The constructor subscribes to
 * the Essentials change event and Dispose unsubscribes; each change is re-raised as two events,
 * one carrying the connected flag and one also carrying the mapped connection types. Bandwidths
 * are read straight from Android's ConnectivityManager. The reachability checks either open a TCP
 * connection or use Java's InetAddress test, each with a timeout, and return false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using Essentials = Xamarin.Essentials;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Network state from Xamarin.Essentials, which follows Android's connectivity broadcasts. Only
    /// a network with internet access counts as connected.
    /// </summary>
    public class NetworkConnectivity : IConnectivity
    {
        /// <summary>
        /// Makes Dispose idempotent.
        /// </summary>
        private bool _disposed;

        public NetworkConnectivity()
        {
            // This is a static event, so the handler keeps this instance alive until Dispose
            // removes it.
            Essentials.Connectivity.ConnectivityChanged += OnEssentialsConnectivityChanged;
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;

        /// <summary>
        /// Constrained, local-only or unknown access all count as disconnected.
        /// </summary>
        public bool IsConnected => Essentials.Connectivity.NetworkAccess == Essentials.NetworkAccess.Internet;

        public IEnumerable<ConnectionType> ConnectionTypes => ToConnectionTypes(Essentials.Connectivity.ConnectionProfiles);

        /// <summary>
        /// Downstream bandwidth of each network that is up, in bits per second.
        /// </summary>
        public IEnumerable<ulong> Bandwidths
        {
            get
            {
                var manager = (Android.Net.ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                if (manager == null)
                {
                    return Enumerable.Empty<ulong>();
                }

                // Kbps times 1000: 50000 Kbps gives 50,000,000. A negative report is clamped to 0
                // before the cast to ulong, and ToList fixes the result at the moment of the call.
                return manager.GetAllNetworks()
                    .Select(network => manager.GetNetworkCapabilities(network))
                    .Where(capabilities => capabilities != null)
                    .Select(capabilities => (ulong)Math.Max(0, capabilities.LinkDownstreamBandwidthKbps) * 1000UL)
                    .ToList();
            }
        }

        /// <summary>
        /// A URL is checked by connecting to its host and port; a bare host name by an ICMP/echo
        /// reachability test.
        /// </summary>
        public async Task<bool> IsReachable(string host, int msTimeout = 5000)
        {
            // With no internet access it returns false without probing.
            if (string.IsNullOrWhiteSpace(host) || !IsConnected)
            {
                return false;
            }

            // A URL hands over its host and its port, which is the scheme's default when none is
            // written, e.g. 443 for https.
            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
            {
                return await IsRemoteReachable(uri.Host, uri.Port, msTimeout);
            }

            try
            {
                // The DNS lookup and IsReachable both block, so they run on the thread pool; a
                // failed lookup lands in the catch.
                return await Task.Run(() => Java.Net.InetAddress.GetByName(host).IsReachable(msTimeout));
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
            {
                return false;
            }

            // A full URL given here contributes only its host; the port argument still applies.
            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
            {
                host = uri.Host;
            }

            try
            {
                using (var client = new TcpClient())
                {
                    var connect = client.ConnectAsync(host, port);
                    // Races the connect against the timeout; whichever finishes first decides, and
                    // leaving the using block disposes the client.
                    var finished = await Task.WhenAny(connect, Task.Delay(msTimeout));
                    // A connect that completed with an error also gives false.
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
            {
                return;
            }

            _disposed = true;
            Essentials.Connectivity.ConnectivityChanged -= OnEssentialsConnectivityChanged;
        }

        private void OnEssentialsConnectivityChanged(object sender, Essentials.ConnectivityChangedEventArgs e)
        {
            var isConnected = e.NetworkAccess == Essentials.NetworkAccess.Internet;
            // Both events carry the same flag, computed once from the event args and not read
            // again from Essentials.
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
            ConnectivityTypeChanged?.Invoke(this, new ConnectivityTypeChangedEventArgs
            {
                IsConnected = isConnected,
                ConnectionTypes = ToConnectionTypes(e.ConnectionProfiles)
            });
        }

        private static IEnumerable<ConnectionType> ToConnectionTypes(IEnumerable<Essentials.ConnectionProfile> profiles)
        {
            // Ethernet maps to Desktop, and Unknown or any other profile becomes Other; the list
            // is built eagerly.
            return profiles.Select(profile =>
            {
                switch (profile)
                {
                    case Essentials.ConnectionProfile.WiFi: return ConnectionType.WiFi;
                    case Essentials.ConnectionProfile.Cellular: return ConnectionType.Cellular;
                    case Essentials.ConnectionProfile.Ethernet: return ConnectionType.Desktop;
                    case Essentials.ConnectionProfile.Bluetooth: return ConnectionType.Bluetooth;
                    default: return ConnectionType.Other;
                }
            }).ToList();
        }
    }
}
