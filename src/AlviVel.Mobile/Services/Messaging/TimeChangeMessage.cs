/*
 * Carries no data; its type alone signals a time change to subscribers.
 */
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Services.Messaging
{
    public class TimeChangeMessage : IMessage
    {
    }
}
