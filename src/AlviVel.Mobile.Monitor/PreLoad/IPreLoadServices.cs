/*
 * Groups the monitor cache and the server clock that IFetchCommunicator.StoreFetchData accepts.
 */
using AlviVel.Mobile.Monitor.PreLoad.ServerTime;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal interface IPreLoadServices
    {
        IMonitorCache MonitorCache { get; }

        IServerTimeNow ServerTimeNow { get; }
    }
}
