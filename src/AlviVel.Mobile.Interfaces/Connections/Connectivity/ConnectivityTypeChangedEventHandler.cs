/*
 * Handler signature for link type changes, taking ConnectivityTypeChangedEventArgs.
 */
namespace AlviVel.Mobile.Interfaces.Connections.Connectivity
{
    public delegate void ConnectivityTypeChangedEventHandler(object sender, ConnectivityTypeChangedEventArgs e);
}
