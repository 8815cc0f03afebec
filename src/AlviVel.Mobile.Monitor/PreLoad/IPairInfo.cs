/*
 * Bundles what pairing needs: the monitor Id and connection key, plus a lookup of a dog by
 * IeeeAddress and dog Id that may find nothing.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    public interface IPairInfo
    {
        Id<Common.Domain.Monitor> MonitorId { get; }
        MonitorConnectionKey MonitorConnectionKey { get; }
        Maybe<Dog> Owner(IeeeAddress ieeeAddress, Id<Dog> dogId);
    }
}
