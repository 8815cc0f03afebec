/*
 * Opens a monitor connection while reporting status. The result is a Maybe, so callers must handle
 * the case where no connection is returned.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Status;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal interface IMonitorConnector
    {
        Task<Maybe<IMonitorConnection>> Connect(IStatusUpdater statusUpdater, CancellationToken cancellationToken);
    }
}
