/*
 * Carries one connected-or-not flag for a connectivity change notification.
 */
using System;

namespace AlviVel.Mobile.Services.Connectivity
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
