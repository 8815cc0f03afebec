/*
 * Bundles a dog, its chosen insurer and an outcome status into one message; every property is
 * get-only, so the values are fixed when it is constructed.
 */
using AlviVel.Common.Domain.Life;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast when a dog's insurer has been chosen.
    /// </summary>
    public class DogInsurerMessage : IMessage
    {
        public DogInsurerMessage(Dog dog, Affiliate insurer, Status result)
        {
            Dog = dog;
            Insurer = insurer;
            Result = result;
        }

        public Dog Dog { get; }
        public Affiliate Insurer { get; }
        public Status Result { get; }

        /// <summary>
        /// Updated is the only outcome defined, so a subscriber has no other status to tell apart.
        /// </summary>
        public enum Status
        {
            Updated
        }
    }
}
