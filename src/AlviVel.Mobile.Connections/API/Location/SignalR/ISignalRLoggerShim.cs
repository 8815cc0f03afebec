/*
 * Names a Microsoft.Extensions.Logging logger type, adding no members.
 */
namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public interface ISignalRLoggerShim : Microsoft.Extensions.Logging.ILogger
    {
    }
}
