/*
 * Creates a server-time clock from a single server time reading by recording how far that reading
 * is from the local clock.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Monitor.PreLoad.ServerTime
{
    internal class ServerTimeNowProvider : IServerTimeNowProvider
    {
        private readonly ITimeNow _timeNow;

        public ServerTimeNowProvider(ITimeNow timeNow)
        {
            _timeNow = timeNow;
        }

        public IServerTimeNow Provide(UtcTime serverTime)
        {
            var now = _timeNow.UtcNow;
            // The offset is taken when Provide runs. For example, a server time of 10:00:30 read
            // at a local time of 10:00:00 gives +30 s, which is added to every later local
            // reading.
            var offset = serverTime - now;

            return new ServerTimeNow(offset, _timeNow);
        }
    }
}
