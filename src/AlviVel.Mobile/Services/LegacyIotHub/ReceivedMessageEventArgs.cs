/*
 * Event arguments carrying one ReceivedMessage to handlers of IotHubDevice.onReceivedMessage.
 */
using System;

namespace AlviVel.Mobile.Services.LegacyIotHub
{
    public class ReceivedMessageEventArgs : EventArgs {
        public ReceivedMessage Message { get; set; }
        public ReceivedMessageEventArgs(ReceivedMessage message)
        {
            Message = message;
        }
    }
}
