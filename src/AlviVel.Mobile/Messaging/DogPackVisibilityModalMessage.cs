using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast when a dog's visibility in the pack is set, accepted or put back.
    /// </summary>
    public class DogPackVisibilityModalMessage : IMessage
    {
        public DogPackVisibilityModalMessage(Dog dog, bool isVisible, Status result)
        {
            Dog = dog;
            IsVisible = isVisible;
            Result = result;
        }

        public Dog Dog { get; }
        public bool IsVisible { get; }
        public Status Result { get; }

        public enum Status
        {
            Updated,
            Accepted,
            Restored
        }
    }
}
