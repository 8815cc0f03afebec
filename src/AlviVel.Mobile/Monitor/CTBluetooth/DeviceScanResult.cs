/*
 * Pairs an IDevice with a Status that, beyond Success, TimeOut and Failure, can also report
 * NotFound or IsScanning.
 */
using CambridgeThinking.BluetoothLE;

namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    public class DeviceScanResult
    {
        public IDevice Device { get; set; }

        public Status Result { get; set; }

        public enum Status
        {
            Success,
            NotFound,
            IsScanning,
            TimeOut,
            Failure
        }
    }
}
