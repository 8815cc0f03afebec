/*
 * Carries no data; receivers act on the message type alone.
 */
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging.Navigation
{
    public class PopDogActivityDayPageMessage : IMessage
    {
    }
}
