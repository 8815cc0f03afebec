/*
 * Carries only RequestedDate, which stays at its default until a sender sets it.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging
{
    public class OccurrenceDeletedMessage : IMessage
    {
        public Date RequestedDate { get; set; }
    }
}
