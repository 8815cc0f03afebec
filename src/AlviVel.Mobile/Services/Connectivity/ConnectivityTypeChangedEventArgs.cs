/*
 * Carries the connected flag together with the active connection types for a connectivity-type
 * change.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.Services.Connectivity
{
    public class ConnectivityTypeChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
        public IEnumerable<ConnectionType> ConnectionTypes { get; set; }
    }
}
