/*
 * Carries no data; subscribers react to the message type alone.
 */
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.ViewModels;

namespace AlviVel.Mobile.Services.Messaging
{
    public class OccurrenceMessage : IMessage
    {
    }
}
