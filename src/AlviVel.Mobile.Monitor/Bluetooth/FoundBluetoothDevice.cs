/*
 * Wraps a discovered device so that it can be connected with retries. On success it returns a
 * ConnectedBluetoothDevice that shares the same device, adapter and invoker. ProvideFactory builds
 * a function of the shape that BluetoothAdapter's constructor takes, resolving the adapter, logger
 * and invoker from the service provider. LogRetry records each failed attempt at debug level.
 */
using JetBrains.Annotations;
using Microsoft.Extensions.DependencyInjection;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Interfaces.Threading;
using Polly;
using System;
using System.Threading;
using System.Threading.Tasks;
using static System.TimeSpan;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    [UsedImplicitly]
    internal class FoundBluetoothDevice : IFoundBluetoothDevice
    {
        private readonly IDevice _device;
        private readonly IAdapter _adapter;
        private readonly ILogger _logger;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        public FoundBluetoothDevice(
            IDevice device,
            IAdapter adapter,
            ILogger logger,
            IMainThreadInvoker mainThreadInvoker)
        {
            _device = device;
            _adapter = adapter;
            _logger = logger;
            _mainThreadInvoker = mainThreadInvoker;
        }

        /// <summary>
        /// Services are resolved each time the returned function runs, not when the factory is
        /// created. GetRequiredService throws if any of the three is not registered.
        /// </summary>
        public static Func<IDevice, IFoundBluetoothDevice> ProvideFactory(IServiceProvider services) =>
            (device) => new FoundBluetoothDevice(
                device,
                services.GetRequiredService<IAdapter>(),
                services.GetRequiredService<ILogger>(),
                services.GetRequiredService<IMainThreadInvoker>());

        public async Task<IConnectedBluetoothDevice> Connect(CancellationToken cancellationToken)
        {
            // Only DeviceConnectionException is retried, up to 3 times with 100 ms between
            // attempts, so there are at most 4 attempts. The fourth failure, and any other
            // exception, reaches the caller.
            await Policy
                .Handle<DeviceConnectionException>()
                .WaitAndRetryAsync(3, retryCount => FromMilliseconds(100), LogRetry)
                .ExecuteAsync(async () =>
                    await _mainThreadInvoker.InvokeOnMainThreadAsync(
                        async () => await _adapter.ConnectToDeviceAsync(
                            _device,
                            cancellationToken: cancellationToken)));

            return new ConnectedBluetoothDevice(_device, _adapter, _mainThreadInvoker);
        }

        /// <summary>
        /// Polly calls this before each wait, with retryCount running from 1 to 3.
        /// </summary>
        private void LogRetry(Exception exception, TimeSpan sleepDuration, int retryCount, Context context)
        {
            _logger.Log(LogEntry.Debug(
                this,
                LogData.Create(exception, $"Bluetooth device connection failed, retry count: {retryCount}")));
        }
    }
}
