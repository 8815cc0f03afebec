using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Messaging
{
    /// <summary>
    /// Sent for dog profile events. Result tells receivers which kind of event happened.
    /// </summary>
    public class DogProfileMessage : IMessage
    {
        public DogProfileMessage(Dog dog, Status result)
        {
            Dog = dog;
            Result = result;
        }

        public Dog Dog { get; set; }
        public Status Result { get; set; }

        public enum Status
        {
            PopupLoaded,
            Removed,
            Changed,
            Shared,
            Paired,
            Detached,
            Cancelled,
            Created,
            Done,
            UpdatedFromServer
        }
    }
}
