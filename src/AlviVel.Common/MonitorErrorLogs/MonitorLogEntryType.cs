namespace AlviVel.Common.MonitorErrorLogs
{
    /// <summary>
    /// Entry types for the log.
    /// </summary>
    public enum MonitorLogEntryType
    {
        /// <summary>
        /// The numeric values are part of the log format, so keep them fixed.
        /// </summary>
        NordicError = 0, /* Error type internal to nrf51 */
        OtherError = 1   /* Error type defined by the user */
    };
}
