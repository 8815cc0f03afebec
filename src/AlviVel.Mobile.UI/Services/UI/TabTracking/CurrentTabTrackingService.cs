/*
 * Keeps the current dog tab, pack tab and home area. The area changes only through
 * UpdateCurrentArea, which stores it and then broadcasts an AreaChangedMessage.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.UI.TabTracking
{
    public class CurrentTabTrackingService : ICurrentTabTrackingService
    {
        private readonly IMessenger _messenger;
        public CurrentTabTrackingService(IMessenger messenger)
        {
            _messenger = messenger;
        }

        public DogTabs  CurrentDogTab { get; set; }
        public PackTabs CurrentPackTab { get; set; }
        public HomeTabArea CurrentArea { get; private set; }
        
        public void UpdateCurrentArea(HomeTabArea area)
        {
            CurrentArea = area;
            // The message is sent even when the area is unchanged. CurrentArea already holds the
            // new value when subscribers receive it.
            _messenger.Send(new AreaChangedMessage(CurrentArea));
        }
    }
}
