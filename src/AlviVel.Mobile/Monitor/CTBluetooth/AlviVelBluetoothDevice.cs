/*
 * Wraps one BluetoothLE IDevice, kept in a private field that only the constructor assigns.
 */
using CambridgeThinking.BluetoothLE;

namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    public class AlviVelBluetoothDevice
    {
        IDevice _bluetoothDevice;

        public AlviVelBluetoothDevice(IDevice bluetoothDevice)
        {
            _bluetoothDevice = bluetoothDevice;
        }
    }
}
