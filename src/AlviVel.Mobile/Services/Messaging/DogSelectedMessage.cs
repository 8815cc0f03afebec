/*
 * Message carrying a Dog, stored without a check, so it may be null.
 */
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Messaging
{
    public class DogSelectedMessage : IMessage
    {
        public DogSelectedMessage(Dog dog)
        {
            Dog = dog;
        }

        public Dog Dog { get; set; }
    }
}
