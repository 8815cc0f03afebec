/*
 * Carries one UserTraceEvent, which is null until a sender sets it.
 */
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging
{
    public class TraceEventMessage : IMessage
    {
        public UserTraceEvent TraceEvent {get; set;}
    }
}
