using Address = AlviVel.Common.Legacy.DTO.Address;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast when a dog's home address has been changed.
    /// </summary>
    public class DogHomeLocationMessage : IMessage
    {
        public DogHomeLocationMessage(Dog dog, Address address, Status result)
        {
            Dog = dog;
            Address = address;
            Result = result;
        }

        public Dog Dog { get; }
        public Address Address { get; }
        public Status Result { get; }

        public enum Status
        {
            Updated
        }
    }
}
