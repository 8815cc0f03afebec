
/*
 * Extends BaseCharacteristicResult with a three-way Status and a MonitorLinkState value, both
 * settable by whoever builds the result.
 */
namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    public class DeviceVerifyResult : BaseCharacteristicResult
    {
        public Status Result { get; set; }
        public MonitorLinkState LinkState { get; set; }

        public enum Status
        {
            Success,
            TimeOut,
            Failure
        }
    }
}
