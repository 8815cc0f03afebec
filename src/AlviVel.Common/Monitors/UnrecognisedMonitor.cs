/*
 * Memberless Monitor returned as MonitorJsonConverter's fallback value.
 */
namespace AlviVel.Common.Monitors
{
    public class UnrecognisedMonitor : Monitor
    {
    }
}
