using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging.Navigation
{
    /// <summary>
    /// Asks the dog section to switch to the given tab.
    /// </summary>
    public class RequestDogTabPageChangeMessage : IMessage
    {
        public DogTabs RequestedTab { get; }

        public RequestDogTabPageChangeMessage(DogTabs requestedTab)
        {
            RequestedTab = requestedTab;
        }
    }
}
