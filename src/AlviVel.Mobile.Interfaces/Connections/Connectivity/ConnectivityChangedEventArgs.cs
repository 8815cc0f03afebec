/*
 * Event data carrying only a flag for whether the device is connected.
 */
using System;

namespace AlviVel.Mobile.Interfaces.Connections.Connectivity
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
