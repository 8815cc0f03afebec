using AlviVel.Common.Domain;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast with the outcome of a Bluetooth monitor operation for a dog.
    /// </summary>
    public class BluetoothMonitorResultMessage : IMessage
    {
        public Dog Dog { get; set; }

        public Status Result { get; set; }

        public enum Status
        {
            Success,
            Paired,
            Connected,
            Offer,
            Activity,
            MonitorAttached,
            MonitorDetached
        }
    }
}
