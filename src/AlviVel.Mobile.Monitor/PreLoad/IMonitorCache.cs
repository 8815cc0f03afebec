/*
 * Looks up FetchInfo by a monitor's IeeeAddress together with an optional dog Id, and returns
 * nothing when no entry matches.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal interface IMonitorCache
    {
        Maybe<FetchInfo> GetInfo(IeeeAddress ieeeAddress, Maybe<Id<Dog>> dogId);
    }
}
