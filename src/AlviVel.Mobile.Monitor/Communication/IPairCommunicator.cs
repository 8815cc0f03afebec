/*
 * Pairs a monitor with a dog, using the pair info's monitor Id and connection key and reporting
 * status as it goes. It returns the mobile Monitor model or a PairCommunicationError, and it takes
 * an optional IeeeAddress for forced pairing.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.PreLoad;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Mobile.Monitor.Status;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal interface IPairCommunicator
    {
        Task<MonitorResult<Mobile.Models.Monitor, PairCommunicationError>> Pair(CancellationToken cancellationToken, IStatusUpdater statusUpdater, IPairInfo pairInfo, Dog dog, Maybe<IeeeAddress> forcePairTarget);
    }
}
