using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Carries a dog's breed selection.
    /// </summary>
    public class DogBreedMessage : IMessage
    {
        /// <summary>
        /// Possible statuses for dog breed
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Ensures that it has changed.
            /// </summary>
            Changed,

            /// <summary>
            /// The breed selection was cancelled.
            /// </summary>
            Cancelled,

            /// <summary>
            /// The breed has been loaded.
            /// </summary>
            Loaded,
            Selected,
            Success,
            BreedLoaded,
            Processed,
            SelectionCancelled,
            Updated
        }

        /// <summary>
        /// Which dog Id the breed relates to.
        /// </summary>
        public Dog Dog { get; set; }

        /// <summary>
        /// In the storage, the breed.
        /// </summary>
        public DogBreed Breed { get; set; }

        /// <summary>
        /// The possible status that this can be.
        /// </summary>
        public Status Result { get; set; }

        /// <summary>
        /// Creates the message for the given dog, breed and status.
        /// </summary>
        public DogBreedMessage(Dog dog, DogBreed breed, Status result)
        {
            // No argument is checked; the dog and breed may be null.
            Breed = breed;
            Dog = dog;
            Result = result;
        }
    }
}
