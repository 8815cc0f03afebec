/*
 * Supplies as TimeSpan values the time limits for characteristic reads and writes, connecting,
 * disconnecting and scanning.
 */
using System;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal interface IMonitorTimeouts
    {
        TimeSpan CharacteristicIO { get; }
        TimeSpan Connect { get; }
        TimeSpan Disconnect { get; }
        TimeSpan Scan { get; }
    }
}
