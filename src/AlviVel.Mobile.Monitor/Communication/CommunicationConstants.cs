/*
 * Holds the shared byte command values and the device name string used in monitor communication.
 */
namespace AlviVel.Mobile.Monitor.Communication
{
    internal static class CommunicationConstants
    {
        public const byte DeviceDisconnect = 0b00000100;
        public const byte Acknowledge = 0b00000110;
        public const byte DeviceErase = 127;
        public const string DeviceName = "AlviVel";
        public const byte Clear = 0x0;
        /// <summary>
        /// Has the same value as Clear and as V3MonitorStatus.Empty.
        /// </summary>
        public const byte MonitorStatusEmpty = 0x00;
    }
}
