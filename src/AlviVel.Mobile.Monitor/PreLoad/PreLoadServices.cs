/*
 * Bundles the monitor cache and the server-time clock into one object handed out as
 * IPreLoadServices.
 */
using AlviVel.Mobile.Monitor.PreLoad.ServerTime;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class PreLoadServices : IPreLoadServices
    {
        public PreLoadServices(IMonitorCache monitorCache, IServerTimeNow serverTimeNow)
        {
            MonitorCache = monitorCache;
            ServerTimeNow = serverTimeNow;
        }

        public IMonitorCache MonitorCache { get; }
        public IServerTimeNow ServerTimeNow { get; }
    }
}
