/*
 * Adds a Success, TimeOut or Failure Status to the inherited BaseCharacteristicResult members.
 */
namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    public class DevicePairResult : BaseCharacteristicResult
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
