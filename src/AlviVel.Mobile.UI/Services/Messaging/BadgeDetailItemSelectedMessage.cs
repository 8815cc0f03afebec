/*
 * A message implementing IMessage that carries the selected badge view model to its receivers.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.ViewModels;

namespace AlviVel.Mobile.UI.Services.Messaging {
    public class BadgeDetailItemSelectedMessage : IMessage {
        public BadgeViewModel Badge { get; set; }
        public BadgeDetailItemSelectedMessage(BadgeViewModel badge) {
            Badge = badge;
        }
    }
}
