using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast when a dog's name has been changed.
    /// </summary>
    public class DogNameMessage : IMessage
    {
        public DogNameMessage(Dog dog, string name, Status result)
        {
            Dog = dog;
            Name = name;
            Result = result;
        }

        public Dog Dog { get; }
        public string Name { get; }
        public Status Result { get; }

        public enum Status
        {
            Updated
        }
    }
}
