/*
 * Event arguments carrying a ConnectionStatus value that can be set after construction.
 */
using System;

namespace AlviVel.Common.Client
{
    public class ConnectionStatusEventArgs : EventArgs
    {
        public ConnectionStatus Status { get; set; }
    }
}
