/*
 * Exposes the current connection state and raises an event when that state changes.
 */
using System;

namespace AlviVel.Common.Client.Interfaces
{
    public interface IConnect
    {
        event EventHandler<ConnectionStatusEventArgs> ConnectionStateChanged;
   
        bool IsConnected { get; }
    }

    
}
