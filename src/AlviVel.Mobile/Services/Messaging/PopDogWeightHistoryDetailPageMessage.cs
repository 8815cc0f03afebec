/*
 * Has no members; sending it is the whole signal to subscribers.
 */
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging.Navigation
{
    public class PopDogWeightHistoryDetailPageMessage : IMessage
    {
    }
}
