/*
 * Runs the fetch exchange with a monitor and stores what it fetches, returning either a dog Id or
 * a FetchCommunicationError. It needs the preloaded monitor cache and server clock, reports
 * progress through the status updater, and takes an optional target dog.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.PreLoad;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Mobile.Monitor.Status;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal interface IFetchCommunicator
    {
        Task<MonitorResult<Id<Dog>, FetchCommunicationError>> StoreFetchData(
            CancellationToken cancellationTokenSource,
            IPreLoadServices preLoadServices,
            IStatusUpdater statusUpdater,
            Maybe<Id<Dog>> target);
    }
}
