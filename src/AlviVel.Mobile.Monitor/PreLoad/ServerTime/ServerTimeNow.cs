/*
 * Clock that estimates the current server time by adding a fixed offset to the local UTC time each
 * time it is read.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Monitor.PreLoad.ServerTime
{
    internal class ServerTimeNow : IServerTimeNow
    {
        private readonly TimePeriod _offset;
        private readonly ITimeNow _timeNow;

        public ServerTimeNow(TimePeriod offset, ITimeNow timeNow)
        {
            _offset = offset;
            _timeNow = timeNow;
        }

        public UtcTime Get()
        {
            // For example, with an offset of +5 s and a local time of 12:00:00, the result is
            // 12:00:05.
            return _timeNow.UtcNow + _offset;
        }
    }
}
