/*
 * Network connectivity states: connected, no connectivity, or disconnected.
 */
namespace AlviVel.Common.Client
{
    public enum ConnectionStatus
    {
        Connected,
        NoConnectivity,
        Disconnected
    }
}
