/*
 * Public pairing entry point. Pair and ForcePair return a Maybe that holds an error only when one
 * occurred; ForcePair targets one IeeeAddress, and Cancel requests that pairing stop.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Status;

namespace AlviVel.Mobile.Monitor.Pairing
{
    public interface IPairService
    {
        Task<Maybe<PairError>> Pair(IStatusUpdater statusUpdater, Dog dog);

        Task<Maybe<ForcePairError>> ForcePair(IStatusUpdater statusUpdater, Dog dog, IeeeAddress target);

        void Cancel();
    }
}
