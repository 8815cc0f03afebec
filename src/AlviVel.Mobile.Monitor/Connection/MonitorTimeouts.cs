/*
 * Fixed timeouts, created on each access: CharacteristicIO 5 s, Connect 10 s, Disconnect 1 s, Scan
 * 2 minutes.
 */
using System;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal class MonitorTimeouts : IMonitorTimeouts
    {
        public TimeSpan CharacteristicIO => TimeSpan.FromSeconds(5);
        public TimeSpan Connect => TimeSpan.FromSeconds(10);
        public TimeSpan Disconnect => TimeSpan.FromSeconds(1);
        public TimeSpan Scan => TimeSpan.FromMinutes(2);
    }
}
