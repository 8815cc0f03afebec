/*
 * Event payload carrying one ConnectionState, set once through the constructor and exposed
 * read-only.
 */
using AlviVel.Mobile.Connections.API.Location.SignalR;

namespace AlviVel.Mobile.Connections.API.Location;

public class ConnectionStateChangedEventArgs : EventArgs
{
    public ConnectionStateChangedEventArgs(ConnectionState connectionState)
    {
        ConnectionState = connectionState;
    }

    public ConnectionState ConnectionState { get; }
}
