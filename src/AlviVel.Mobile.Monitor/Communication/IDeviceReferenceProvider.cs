/*
 * Produces the byte-array device reference for a given monitor Id.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal interface IDeviceReferenceProvider
    {
        byte[] CreateDeviceReference(Id<Common.Domain.Monitor> monitorId);
    }
}
