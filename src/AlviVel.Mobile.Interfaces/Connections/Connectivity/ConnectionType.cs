/*
 * Lists the kinds of network link a connection can report.
 */
namespace AlviVel.Mobile.Interfaces.Connections.Connectivity
{
    public enum ConnectionType
    {
        Cellular,
        WiFi,
        Desktop,
        Wimax,
        Other,
        Bluetooth,
    }
}
