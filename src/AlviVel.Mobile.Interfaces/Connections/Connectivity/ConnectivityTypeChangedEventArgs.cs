/*
 * Event data for a link type change, holding a connected flag and a sequence of ConnectionType
 * values.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.Interfaces.Connections.Connectivity
{
    public class ConnectivityTypeChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
        public IEnumerable<ConnectionType> ConnectionTypes { get; set; }
    }
}
