/*
 * Message carrying a tab index. Any int is accepted, and this class does no range check.
 */
using AlviVel.Common.Legacy.Enums;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Services.Messaging
{
    public class RequestTabPageChangeMessage : IMessage
    {
        public int TabPageIndex { get; set; }

        public RequestTabPageChangeMessage(int requestedTabPageIndex) => TabPageIndex = requestedTabPageIndex;
    }
}
