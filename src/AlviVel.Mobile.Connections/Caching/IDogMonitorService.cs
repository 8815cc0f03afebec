/*
 * Declares dog monitor lookups and pairing operations keyed by dog id. The lookups return a Result
 * holding a Maybe, so a failed call and a dog with no monitor are separate outcomes, and every
 * call is asynchronous.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Monitors;
using AlviVel.Common.Monitors.Pairing;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Caching
{
    public interface IDogMonitorService
    {
        Task<Result<Maybe<DogMonitor>>> GetMonitor(Guid dogId);
        Task<Result<Maybe<DogMonitor>>> GetMonitorFresh(Guid dogId);
        Task<Result<PairResponse>> Attach(Guid dogId, PairRequest pairRequest);
        Task<Result> Detach(Guid dogId);
        Task<Result<PairResponse>> Transfer(Guid fromDogId, Guid toDogId);
        Task<Result<PairResponse>> Replace(Guid dogId, PairRequest pairRequest);
        Task InvalidateCache();
    }
}
