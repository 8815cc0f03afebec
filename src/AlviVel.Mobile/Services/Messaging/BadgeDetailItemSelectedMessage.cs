/*
 * Message carrying a BadgeViewModel, set by the constructor without a check, so it may be null.
 */
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.ViewModels;

namespace AlviVel.Mobile.Services.Messaging
{
    public class BadgeDetailItemSelectedMessage : IMessage
    {
        public BadgeViewModel Badge { get; set; }

        public BadgeDetailItemSelectedMessage(BadgeViewModel badge) => Badge = badge;
    }
}
