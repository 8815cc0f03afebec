/*
 * An immutable message carrying the newly selected home tab area, sent by
 * CurrentTabTrackingService.UpdateCurrentArea.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.UI.TabTracking
{
    public class AreaChangedMessage : IMessage
    {
        public AreaChangedMessage(HomeTabArea currentArea)
        {
            CurrentArea = currentArea;
        }

        public HomeTabArea CurrentArea { get; }
    }
}
