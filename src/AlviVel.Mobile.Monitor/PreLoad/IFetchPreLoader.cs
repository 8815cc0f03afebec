/*
 * Builds the preload services that IFetchCommunicator accepts, or returns a FetchPreLoadError such
 * as Cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Mobile.Monitor.Result;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal interface IFetchPreLoader
    {
        Task<MonitorResult<IPreLoadServices, FetchPreLoadError>> Load(CancellationToken cancellationToken);
    }
}
