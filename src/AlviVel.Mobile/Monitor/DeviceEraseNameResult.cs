/*
 * Outcome of an erase-name operation on a device: success, time-out or failure.
 */
namespace AlviVel.Mobile.Monitor
{
    public class DeviceEraseNameResult
    {
        public enum Status
        {
            Success,

            TimeOut,

            Failure,
        }

        public Status Result { get; set; }
    }
}
