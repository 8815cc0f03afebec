using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast when a dog's sex and neutered state are being saved.
    /// </summary>
    public class DogSexNeuteredMessage : IMessage
    {
        public DogSexNeuteredMessage(Dog dog, bool isFemale, bool isNeutered, Status result)
        {
            Dog = dog;
            IsFemale = isFemale;
            IsNeutered = isNeutered;
            Result = result;
        }

        public Dog Dog { get; }
        public bool IsFemale { get; }
        public bool IsNeutered { get; }
        public Status Result { get; }

        public enum Status
        {
            Saving
        }
    }
}
