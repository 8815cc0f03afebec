// Stand-in for the Microsoft.Azure.Devices.Client package: a device client talking plain HTTP to its host.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// Sends each event as an HTTP POST of the message body to
    /// {host}/devices/{deviceId}/messages/events, where host is the connection string's HostName
    /// (http:// is assumed when it names no scheme). Cloud-to-device messages are polled from
    /// {host}/devices/{deviceId}/messages/deviceBound.
    /// </summary>
    public class DeviceClient
    {
        private static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// How long ReceiveAsync waits before answering "no message", so a receive loop does not
        /// spin.
        /// </summary>
        private static readonly TimeSpan EmptyReceiveWait = TimeSpan.FromSeconds(5);

        private readonly string _devicePath;

        private DeviceClient(Uri hostUri, string deviceId)
        {
            _devicePath = new Uri(hostUri, "devices/" + Uri.EscapeDataString(deviceId) + "/messages/").ToString();
        }

        /// <summary>
        /// Reads HostName and DeviceId from "Key=Value;..." pairs; other keys such as
        /// SharedAccessKey are accepted and not used.
        /// </summary>
        public static DeviceClient CreateFromConnectionString(string connectionString, TransportType transportType)
        {
            if (connectionString == null) throw new ArgumentNullException(nameof(connectionString));

            var parts = connectionString
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => part.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2)
                .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim(), StringComparer.OrdinalIgnoreCase);

            if (!parts.TryGetValue("HostName", out var hostName) || hostName.Length == 0)
                throw new ArgumentException("The connection string has no HostName.", nameof(connectionString));
            if (!parts.TryGetValue("DeviceId", out var deviceId) || deviceId.Length == 0)
                throw new ArgumentException("The connection string has no DeviceId.", nameof(connectionString));

            var host = hostName.Contains("://") ? hostName : "http://" + hostName;
            if (!host.EndsWith("/")) host += "/";

            return new DeviceClient(new Uri(host), deviceId);
        }

        public Task OpenAsync()
        {
            return Task.CompletedTask;
        }

        public Task CloseAsync()
        {
            return Task.CompletedTask;
        }

        public async Task SendEventAsync(Message message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));

            var content = new ByteArrayContent(message.GetBytes());
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            using (var response = await Http.PostAsync(_devicePath + "events", content))
            {
                response.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// Returns the next message the host holds for this device, or null after a short wait when
        /// it has none.
        /// </summary>
        public async Task<Message> ReceiveAsync()
        {
            using (var response = await Http.GetAsync(_devicePath + "deviceBound"))
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var body = await response.Content.ReadAsByteArrayAsync();
                    return new Message(body) { LockToken = response.Headers.ETag?.Tag?.Trim('"') };
                }
            }

            await Task.Delay(EmptyReceiveWait);
            return null;
        }

        public Task CompleteAsync(Message message)
        {
            return Settle(message, "");
        }

        public Task RejectAsync(Message message)
        {
            return Settle(message, "?reject");
        }

        private async Task Settle(Message message, string query)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));

            var uri = _devicePath + "deviceBound/" + Uri.EscapeDataString(message.LockToken ?? "") + query;
            using (var response = await Http.DeleteAsync(uri))
            {
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
