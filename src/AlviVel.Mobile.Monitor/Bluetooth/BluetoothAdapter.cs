/*
 * Scans for a Bluetooth LE device whose name matches or whose advertisement carries the given
 * 128-bit service UUID, and wraps the first match with the injected factory. FindDevice builds a
 * per-call callback that holds a completion source and subscribes it to DeviceDiscovered. It then
 * starts a low-latency scan in the background and awaits whichever outcome settles the completion
 * source first: a match, the timeout (which yields Nothing) or caller cancellation. The handler is
 * unsubscribed and scanning stopped in the finally block whether the search succeeds, times out or
 * is cancelled.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    internal class BluetoothAdapter : IBluetoothAdapter
    {
        private readonly IAdapter _adapter;
        private readonly Func<IDevice, IFoundBluetoothDevice> _deviceFactory;

        public BluetoothAdapter(IAdapter adapter, Func<IDevice, IFoundBluetoothDevice> deviceFactory)
        {
            _adapter = adapter;
            _deviceFactory = deviceFactory;
        }

        public async Task<Maybe<IFoundBluetoothDevice>> FindDevice(
            string name,
            Guid serviceId,
            TimeSpan timeout,
            CancellationToken cancellationToken)
        {
            var callback = new DeviceConnectionCallback(name, serviceId);
            using (var cancellationTokenSource = new CancellationTokenSource(timeout))
            {
                // Because every outcome uses a Try* call, only the first one settles the task and
                // later ones are no-ops, so a device found just before the timeout still wins.
                cancellationTokenSource.Token.Register(() => callback.CompletionSource.TrySetResult(Maybe<IDevice>.Nothing));
                // Caller cancellation faults the awaited task as cancelled, so the await below
                // throws TaskCanceledException instead of returning Nothing.
                cancellationToken.Register(() => callback.CompletionSource.TrySetCanceled());
                _adapter.ScanMode = ScanMode.LowLatency;
                // The library's own scan limit matches the search timeout, for example 10 seconds
                // gives 10000 ms.
                _adapter.ScanTimeout = (int) timeout.TotalMilliseconds;
                try
                {
                    _adapter.DeviceDiscovered += callback.Handler;
                    // The scan is not awaited, so the method waits only on the completion source
                    // and not on the scan finishing.
                    _ = Task.Run(
                        async () => await _adapter.StartScanningForDevicesAsync(cancellationToken: cancellationToken));

                    // Maps the discovered IDevice through _deviceFactory into the
                    // IFoundBluetoothDevice the caller gets.
                    return (await callback.CompletionSource.Task).Select(_deviceFactory);
                }
                finally
                {
                    _adapter.DeviceDiscovered -= callback.Handler;
                    await _adapter.StopScanningForDevicesAsync();
                }
            }
        }
        
        [UsedImplicitly]
        private class DeviceConnectionCallback
        {
            private readonly string _name;
            private readonly byte[] _convertedByteArray;

            public DeviceConnectionCallback(string name, Guid serviceId)
            {
                _name = name;
                // The GUID is converted once here so that each advertisement can be compared byte
                // for byte against the reversed order of the GUID's hex string.
                _convertedByteArray = serviceId.ToLittleEndianBytes();
            }

            public TaskCompletionSource<Maybe<IDevice>> CompletionSource { get; } =
                new TaskCompletionSource<Maybe<IDevice>>();

            /// <summary>
            /// Runs for every discovery event during the scan. The name must match exactly, or a
            /// complete-128-bit UUID record's data must equal the converted bytes exactly, so a
            /// record listing several UUIDs does not match.
            /// </summary>
            public void Handler(object sender, DeviceEventArgs e)
            {
                const AdvertisementRecordType manufacturerType = AdvertisementRecordType.UuidsComplete128Bit;
                if (e.Device.Name == _name || e.Device.AdvertisementRecords
                        .Any(adv => adv.Type == manufacturerType && adv.Data.SequenceEqual(_convertedByteArray)))
                {
                    CompletionSource.TrySetResult(e.Device.ToMaybe());
                }
            }
        }
    }
}
