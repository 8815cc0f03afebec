/*
 * Declares a factory that builds a SignalR client HubConnection.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public interface ISignalRHubConnectionBuilder
    {
        HubConnection Build();
    }
}
