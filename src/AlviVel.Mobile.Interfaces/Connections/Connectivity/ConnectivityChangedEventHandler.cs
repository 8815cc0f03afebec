/*
 * Handler signature for connectivity changes, taking sender and ConnectivityChangedEventArgs.
 */
namespace AlviVel.Mobile.Interfaces.Connections.Connectivity
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);
}
