/*
 * Runs a caller's script against a monitor connection and returns its result of type T. The caller
 * also supplies the T values to return when the operation is cancelled or times out.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Mobile.Monitor.Status;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal interface IMonitorConnectionContext
    {
        Task<T> WithConnection<T>(
            CancellationToken cancellationToken,
            IStatusUpdater statusUpdater,
            T cancelled,
            T timeout,
            Func<IMonitorConnection, Task<T>> script);
    }
}
