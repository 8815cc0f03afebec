/*
 * Message carrying a dog, its photo as raw bytes and a status. The array reference is stored as
 * passed, so sender and receivers share one buffer.
 */
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    public class DogPhotoMessage : IMessage
    {
        public DogPhotoMessage(Dog dog, byte[] dogPhoto, Status result)
        {
            Dog = dog;
            Photo = dogPhoto;
            Result = result;
        }

        public byte[] Photo { get; set; }
        public Dog Dog { get; set; }
        public Status Result { get; set; }

        public enum Status
        {
            Changed, Cancelled,
            Success,
            Saving,
            SetPhoto
        }

    }
}
