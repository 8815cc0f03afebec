/*
 * Writes a monitor's device reference through a monitor connection that the caller supplies, for
 * the monitor with the given Id.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal interface IDeviceReferenceWriter
    {
        Task WriteDeviceReference(IMonitorConnection monitorConnection, Id<Common.Domain.Monitor> monitorId);
    }
}
