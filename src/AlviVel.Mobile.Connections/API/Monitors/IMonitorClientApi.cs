/*
 * Declares the async client contract for a dog's monitor: fetching it, which may yield none,
 * attaching, detaching, transferring between dogs, and replacing. Attach, Transfer and Replace
 * return a PairResponse; Detach returns a bare Result.
 */
using AlviVel.Common.Monitors;
using AlviVel.Common.Monitors.Pairing;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Monitors
{
    public interface IMonitorClientApi
    {
        Task<Result<Maybe<DogMonitor>>> GetMonitor(Guid dogId);
        Task<Result<PairResponse>> Attach(Guid dogId, PairRequest pairRequest);
        Task<Result> Detach(Guid dogId);
        Task<Result<PairResponse>> Transfer(Guid fromDogId, Guid toDogId);
        Task<Result<PairResponse>> Replace(Guid dogId, PairRequest pairRequest);
    }
}
