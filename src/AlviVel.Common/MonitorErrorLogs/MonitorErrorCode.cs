namespace AlviVel.Common.MonitorErrorLogs
{
    /// <summary>
    /// Error codes for monitor.
    /// </summary>
    public enum MonitorErrorCode
    {
        /// <summary>
        /// Values run upward from 0xF1, one per monitor component.
        /// </summary>
        Crystal = 0xF1,
        Led = 0xF2,
        Accelerometer = 0xF3,
        Fifo = 0xF4,
        Adc = 0xF5,
        Ble = 0xF6
    }
}
