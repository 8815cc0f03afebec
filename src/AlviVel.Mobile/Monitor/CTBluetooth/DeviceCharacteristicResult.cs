/*
 * Adds a three-way Status outcome (Success, TimeOut or Failure) to the inherited
 * BaseCharacteristicResult members.
 */
namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    public class DeviceCharacteristicResult : BaseCharacteristicResult
    {
        public Status Result { get; set; }

        public enum Status
        {
            Success,
            TimeOut,
            Failure
        }
    }
}
