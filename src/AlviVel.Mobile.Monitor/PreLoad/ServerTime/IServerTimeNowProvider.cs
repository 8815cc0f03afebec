/*
 * Creates an IServerTimeNow from a known server UtcTime.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Monitor.PreLoad.ServerTime
{
    internal interface IServerTimeNowProvider
    {
        IServerTimeNow Provide(UtcTime serverTime);
    }
}
