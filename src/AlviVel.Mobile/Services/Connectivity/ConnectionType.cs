/*
 * Kinds of network link that the connectivity service can report.
 */
namespace AlviVel.Mobile.Services.Connectivity
{
    public enum ConnectionType
    {
        Cellular,
        WiFi,
        Desktop,
        Wimax,
        Other,
        Bluetooth
    }
}
