/*
 * Returns the current server-based UtcTime each time Get is called.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Monitor.PreLoad.ServerTime
{
    internal interface IServerTimeNow
    {
        UtcTime Get();
    }
}
