/*
 * Uploads activity and step blocks to Azure IoT Hub as device-to-cloud messages. Each input is
 * split into batches of at most 750 items, and each batch is sent as one JSON object under a named
 * property. Every batch opens its own DeviceClient over HTTP, using a connection string built from
 * HostName, DeviceId and DeviceKey, sends one event and closes the client in a finally block, so
 * all three properties must be set before any upload. Activity blocks stop at the first failed
 * batch, while step blocks try every batch and report all failures together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Azure.Devices.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Logging;

namespace AlviVel.Common.Client.IoT
{
    public class IoTDevice
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Items per message, which keeps every batch below the 1000-item limit that the per-batch
        /// checks enforce.
        /// </summary>
        private const int BatchSize = 750;

        /// <summary>
        /// Set by Connect and cleared by Disconnect; Connect, SendData and Disconnect share it, and
        /// a fresh client is created for every batch rather than kept open between uploads.
        /// </summary>
        private DeviceClient _deviceClient;

        private string _deviceId;

        private string _deviceKey;

        private string _hostName;

        public IoTDevice(ILogger logger)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            _logger = logger;
        }

        /// <summary>
        /// Like DeviceKey and HostName, the getter throws InvalidOperationException until a value
        /// is set, so reading ConnectionString before configuration fails at once.
        /// </summary>
        public string DeviceId
        {
            get => _deviceId ?? throw new InvalidOperationException(nameof(DeviceId) + " returns null unexpectedly.");
            set => _deviceId = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string DeviceKey
        {
            get => _deviceKey ?? throw new InvalidOperationException(nameof(DeviceKey) + " return null unexpectedly.");
            set => _deviceKey = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string HostName
        {
            get => _hostName ?? throw new InvalidOperationException(nameof(HostName) + " returns null unexpectedly.");
            set => _hostName = value ?? throw new ArgumentNullException(nameof(value));
        }

        private string ConnectionString
        {
            // Uses the IoT Hub device connection-string format with a shared access key; reading
            // it throws if any of the three properties is unset.
            get { return $"HostName={HostName};DeviceId={DeviceId};SharedAccessKey={DeviceKey}"; }
        }

        public async Task Upload(IEnumerable<ActivityBlock> activityBlocks)
        {
            if (activityBlocks == null) throw new ArgumentNullException(nameof(activityBlocks));
            // Materialised once so the count and each Skip/Take slice read the same items.
            var activityBlockList = activityBlocks.ToList();

            // Integer division plus one: 1600 blocks give 1600 / 750 + 1 = 3 batches of 750, 750
            // and 100, and an empty input still yields one empty batch.
            var batchCount = activityBlockList.Count / BatchSize + 1;
            for (var i = 0; i < batchCount; i++)
            {
                // Batches are awaited one after another; an exception from any batch propagates
                // out of the loop, so later batches are not sent.
                await UploadActivityBlockBatch(activityBlockList.Skip(BatchSize * i).Take(BatchSize));
            }
        }

        public async Task Upload(IEnumerable<StepBlock> stepBlocks)
        {
            if (stepBlocks == null) throw new ArgumentNullException(nameof(stepBlocks));
            // Domain step blocks are mapped to StepBlockDto before batching, so the DTO shape is
            // what gets serialised.
            var stepBlockDtoList = stepBlocks.Select(StepBlockDto.FromDomain).ToList();
            await UploadBatchesResilient(PrepareBatches(stepBlockDtoList), "StepBlocks");
        }

        [Obsolete("Move to Upload method for domain objects. DomainMapper will take care of conversion in future.")]
        public async Task Upload(IList<StepBlockDto> stepBlocks)
        {
            if (stepBlocks == null) throw new ArgumentNullException(nameof(stepBlocks));
            await UploadBatchesResilient(PrepareBatches(stepBlocks), "StepBlocks");
        }

        /// <summary>
        /// Uses the same Count / BatchSize + 1 rule as the activity path, so 1600 items become
        /// lists of 750, 750 and 100.
        /// </summary>
        private static IList<List<T>> PrepareBatches<T>(ICollection<T> batchable)
        {
            IList<List<T>> batches = new List<List<T>>();

            var batchCount = batchable.Count / BatchSize + 1;
            for (var i = 0; i < batchCount; i++)
            {
                batches.Add(batchable.Skip(BatchSize * i).Take(BatchSize).ToList());
            }

            return batches;
        }

        private async Task UploadBatchesResilient<T>(IList<List<T>> batches, string propertyName)
        {
            // Failures are collected rather than thrown, so each remaining batch still gets its
            // own connect, send and disconnect attempt.
            var exceptions = new List<UploadFailedException<T>>();

            foreach (List<T> batch in batches)
            {
                try
                {
                    if (batch.Count > 1000) // the max batch size is 1000
                        throw new InvalidOperationException("Too large block list passed to IoTDevice.UploadBatch");
                    // Sends a JSON object with the batch as an array under propertyName, for
                    // example {"StepBlocks": [...]}.
                    await UploadSingle(new JObject { { propertyName, JArray.FromObject(batch) } });
                }
                catch (Exception e)
                {
                    // The failed batch travels inside the exception, so callers can find which
                    // items did not reach the hub.
                    exceptions.Add(new UploadFailedException<T>(e, batch));
                }
            }

            if (exceptions.Any())
            {
                var aggException = new AggregateException(exceptions);
                // Logs the aggregate together with every batch, including ones that succeeded,
                // before rethrowing.
                _logger.Log(LogEntry.Error(this, LogData.Create(aggException, batches)));
                throw aggException;
            }
        }

        private async Task UploadSingle(JObject batch)
        {
            try
            {
                await Connect();
                await SendData(batch);
            }
            finally
            {
                // Runs even when Connect or SendData throws; if Connect failed, _deviceClient is
                // already null and this does nothing.
                await Disconnect();
            }
        }


        private async Task UploadActivityBlockBatch(IEnumerable<ActivityBlock> activityBlocks)
        {
            // the max batch size is 1000
            if (activityBlocks.Count() > 1000)
                throw new InvalidOperationException("Too large block list passed to IoTDevice.UploadBatch");

            try
            {
                await Connect();

                JObject batch = new JObject();

                batch.Add("ActivityBlocks", JArray.FromObject(activityBlocks));
                await SendData(batch);
            }
            catch (Exception e)
            {

                // Logs the failing batch and rethrows, so the Upload loop stops while the finally
                // block still closes the connection.
                _logger.Log(LogEntry.Error(this, LogData.Create(e, activityBlocks)));
                throw;
            }
            finally
            {
                await Disconnect();
            }
        }

        private async Task SendData(object data)
        {
            try
            {
                Message message = new Message(Serialize(data));
                // A null client means nothing is sent and no error is raised; after a successful
                // Connect it is always set.
                if (_deviceClient != null)
                {
                    await _deviceClient.SendEventAsync(message);
                }
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Fatal(this, LogData.Create(e)));
                // Callers receive a generic Exception with the hub error as its InnerException.
                throw new Exception("Exception while sending message to IoT Hub.", e);
            }

        }

        private async Task Connect()
        {
            try
            {
                _deviceClient = DeviceClient.CreateFromConnectionString(ConnectionString, TransportType.Http1);
                await _deviceClient.OpenAsync();
            }
            catch (Exception e)
            {
                // Cleared so that Disconnect in the caller's finally block skips the half-created
                // client.
                _deviceClient = null;
                _logger.Log(LogEntry.Fatal(this, LogData.Create(e)));

                throw new Exception("Error while trying to connect to IoT Hub.", e);
            }
        }

        private async Task Disconnect()
        {
            if (_deviceClient != null)
            {
                try
                {
                    await _deviceClient.CloseAsync();
                    _deviceClient = null;
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Fatal(this, LogData.Create(e)));
                    throw new Exception("Error while trying close the IoT Hub connection.", e);
                }
            }
        }

        private static byte[] Serialize(object obj)
        {
            var json = JsonConvert.SerializeObject(obj);
            // The message payload is the UTF-8 bytes of the Json.NET serialisation.
            return Encoding.UTF8.GetBytes(json);
        }
    }
}
