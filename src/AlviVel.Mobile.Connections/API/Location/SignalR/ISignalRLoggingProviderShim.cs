/*
 * Names a Microsoft.Extensions.Logging logger provider type, adding no members.
 */
namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public interface ISignalRLoggingProviderShim : Microsoft.Extensions.Logging.ILoggerProvider
    {
    }
}
