namespace AlviVel.Mobile.Services.Messaging
{
    /// <summary>
    /// Bluetooth adapter state changed.
    /// </summary>
    public class BluetoothAdapterMessage : IMessage
    {
        /// <summary>
        /// Whether the bluetooth adapter is enabled.
        /// </summary>
        public bool IsBluetoothEnabled { get; set; }

        /// <summary>
        /// Whether the bluetooth adapter is **available**.
        /// </summary>
        public bool IsBluetoothAvailable { get; set; }

        /// <summary>
        /// Creates the message with the adapter's availability and enabled state.
        /// </summary>
        public BluetoothAdapterMessage(bool isBluetoothAvailable, bool isBluetoothEnabled)
        {
            // Availability and enabled state are separate, so an adapter can be available but
            // turned off.
            IsBluetoothAvailable = isBluetoothAvailable;
            IsBluetoothEnabled = isBluetoothEnabled;
        }
    }
}
