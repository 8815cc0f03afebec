/*
 * Bundles a three-way Status with an IDevice and two IService references, DeviceInformationService
 * and ValvoLioervice, so a caller can read them together.
 */
using CambridgeThinking.BluetoothLE;


namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    public class DeviceConnectResult
    {
        public Status Result { get; set; }
        /// <summary>
        /// These three references stay null until a caller assigns them.
        /// </summary>
        public IDevice AlviVelDevice { get; set; }
        public IService DeviceInformationService { get; set; }
        public IService ValvoLioervice { get; set; }

        public enum Status
        {
            Success,
            TimeOut,
            Failure
        }
    }
}
