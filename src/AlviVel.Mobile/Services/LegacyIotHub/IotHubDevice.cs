/*
 * Wraps one IoT Hub device connection. Connect opens a client built from HostName, DeviceId and
 * DeviceKey and starts a background loop that receives cloud-to-device messages. sendData pushes
 * objects to the hub as UTF-8 JSON events. Each received message is parsed into a ReceivedMessage
 * and passed to onReceivedMessage subscribers before it is completed. Set the three connection
 * properties before Connect, and call Disconnect to stop the loop and close the client.
 */
using Microsoft.Azure.Devices.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.LegacyIotHub
{
    public class IotHubDevice
    {
        private DeviceClient deviceClient;
        private CancellationTokenSource TokenSource;
        private Task ReceiverTask;
        public string DeviceId { get; set; }
        public string DeviceKey { get; set; }
        public string HostName { get; set; }
        public bool IsConnected { get; set; }

        public event EventHandler onReceivedMessage;
        protected virtual void OnReceivedMessage(ReceivedMessageEventArgs e)
        {
            onReceivedMessage?.Invoke(this, e);  // This is how we "raise" the event, this is how c# events are designed
        }

        /// <summary>
        /// Newtonsoft JSON encoded as UTF-8; DeSerialize does the reverse for incoming messages,
        /// parsing into a JObject.
        /// </summary>
        private byte[] Serialize(object obj)
        {
            string dataJSON = JsonConvert.SerializeObject(obj);
            return Encoding.UTF8.GetBytes(dataJSON);
        }

        private JObject DeSerialize(byte[] data)
        {
            return JObject.Parse(Encoding.UTF8.GetString(data, 0, data.Length));
        }

        /// <summary>
        /// Sends nothing and returns normally when Connect has not set a client. Any failure in
        /// serializing or sending is rethrown, wrapped around the original as the inner exception.
        /// </summary>
        public async Task sendData(object data)
        {
            try
            {
                var JSONdata = Serialize(data);
                var message = new Message(JSONdata);
                if (deviceClient != null)
                {
                    await deviceClient.SendEventAsync(message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Exception while sending message to IoT Hub.", ex);
            }
        }

        private string ConnectionString()
        {
            return "HostName=" + this.HostName + ";DeviceId=" + this.DeviceId + ";SharedAccessKey=" + this.DeviceKey;
        }

        /// <summary>
        /// Starts a task that loops waiting for Cloud to Device messages.
        /// </summary>
        public async Task Connect()
        {
            if (IsConnected) throw new Exception("IoT Hub already connected.");
            try
            {
                this.deviceClient = DeviceClient.CreateFromConnectionString(ConnectionString(), TransportType.Http1);
                await this.deviceClient.OpenAsync();

                this.IsConnected = true;

                this.TokenSource = new CancellationTokenSource();
                var ct = TokenSource.Token;

                // The token is checked only between receives, so after Cancel the loop ends once
                // the pending ProcessMessage returns or throws. Any exception, not just
                // cancellation, ends the loop silently.
                this.ReceiverTask = Task.Run(async () =>
                {
                    try
                    {
                        while (!ct.IsCancellationRequested)
                        {
                            await ProcessMessage();
                        }
                    }
                    catch (Exception)
                    {
                        // Task has been cancelled, which is expected at the end of the ReceiveAsync await.
                    }
                    return;
                }, ct);
            }
            catch (Exception ex)
            {
                this.deviceClient = null;
                throw new Exception("Error while trying to connect to IoT Hub.", ex);
            }
        }

        private async Task ProcessMessage()
        {
            // A null result means no message arrived; nothing is completed or rejected then.
            var message = await this.deviceClient.ReceiveAsync();
            if (message != null)
            {
                try
                {
                    var jsonDataObject = DeSerialize(message.GetBytes());
                    var data = new ReceivedMessage();
                    // If Name, MessageId, CreatedTime or Parameters is missing, ToString or the
                    // foreach throws here, which lands in the catch and rejects the message.
                    data.Name = jsonDataObject["Name"].ToString();
                    data.MessageId = jsonDataObject["MessageId"].ToString();
                    data.CreatedTime = jsonDataObject["CreatedTime"].ToString();
                    data.Parameters = new System.Collections.Generic.Dictionary<string, object>();
                    // Each child of the Parameters object is a property; its name becomes the key
                    // and its JSON token, unconverted, the value.
                    foreach (dynamic p in jsonDataObject["Parameters"])
                    {
                        data.Parameters.Add(p.Name, p.Value);
                    }

                    // Subscribers run before CompleteAsync, so an exception thrown by a handler
                    // causes the message to be rejected instead.
                    OnReceivedMessage(new ReceivedMessageEventArgs(data));
                    await deviceClient.CompleteAsync(message);
                }
                catch (Exception)
                {
                    await deviceClient.RejectAsync(message);
                }
            }
        }

        public async Task Disconnect()
        {
            if (this.TokenSource != null)
            {
                // Cancel only flags the receive loop, which stops after its current
                // ProcessMessage.
                this.TokenSource.Cancel();
                this.TokenSource = null;
            }
            if (this.deviceClient != null)
            {
                try
                {
                    // If CloseAsync throws, deviceClient and IsConnected keep their values and the
                    // wrapped exception propagates.
                    await this.deviceClient.CloseAsync();
                    this.deviceClient = null;
                    this.IsConnected = false;
                }
                catch (Exception ex)
                {
                    throw new Exception("Error while trying close the IoT Hub connection.", ex);
                }
            }
        }
    }
}
