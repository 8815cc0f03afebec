// Stand-in for the CambridgeThinking.BluetoothLE package (private): the scan event's arguments.
using System;

namespace CambridgeThinking.BluetoothLE
{
    public class DeviceDiscoveredEventArgs : EventArgs
    {
        public DeviceDiscoveredEventArgs(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }
    }
}
