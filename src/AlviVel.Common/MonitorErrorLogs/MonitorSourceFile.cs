/*
 * Numbers naming the monitor source file that an error log entry refers to.
 */
namespace AlviVel.Common.MonitorErrorLogs
{
    /// <summary>
    /// Source file.
    /// </summary>
    public enum MonitorSourceFile
    {
        /// <summary>
        /// None is zero, and the named files use the values 0xE0 to 0xEA.
        /// </summary>
        None = 0x00,
        Main = 0xE0,
        Accelerometer = 0xE1,
        Archive = 0xE2,
        BleService = 0xE3,
        Fifo = 0xE4,
        Led = 0xE5,
        Process = 0xE6,
        Util = 0xE7,
        App = 0xE8,
        Ble = 0xE9,
        BleMisc = 0xEA
    };
}
