/*
 * Converts a model string into a MonitorModelVersion value.
 */
using AlviVel.Common.Shared.Enums;

namespace AlviVel.Mobile.Monitor.Metadata
{
    internal interface IMonitorVersionModelParser
    {
        MonitorModelVersion Parse(string modelString);
    }
}
