using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Sent for dog profile events. Result tells receivers which kind of event happened.
    /// </summary>
    public class DogProfileMessage : IMessage
    {
        public DogProfileMessage(Dog dog, Status result, bool addingAnotherDog = false, bool shouldSaveChanges = true)
        {
            Dog = dog;
            Result = result;
            AddingAnotherDog = addingAnotherDog;
            ShouldSaveChanges = shouldSaveChanges;
        }

        public Dog Dog { get; set; }
        public Status Result { get; set; }

        /// <summary>
        /// True while the user is adding a further dog rather than onboarding the first one.
        /// </summary>
        public bool AddingAnotherDog { get; }

        /// <summary>
        /// False when the sender has already stored the dog, so receivers need not save it again.
        /// </summary>
        public bool ShouldSaveChanges { get; }

        public enum Status
        {
            PopupLoaded,
            Paired,
            Detached,
            Cancelled,
            Done,
            UpdatedFromServer,
            Updated,
            AddedOrDeletedHistoricalWeight,
            CancelProfileModal,
            ChangedByRemove,
            Complete,
            Create,
            CreateOrUpdate,
            Delete,
            E_DOG_CREATION_COMPLETE,
            Edit,
            EditDogSaved,
            EditFinished,
            MonitorLinkChanged,
            NOT_SET,
            NewDogSaved,
            None,
            OnboardedProfile,
            Refreshed,
            ShareDog,
            Start,
            Update,
            UpdatedThroughBluetooth,
            WeightUnit,

            // The app's profile services send the names above; these names its listeners switch on stand for the same events.
            Created = NewDogSaved,
            Changed = EditDogSaved,
            Removed = ChangedByRemove,
            Shared = ShareDog,
            Completed = OnboardedProfile,
            Finished = OnboardedProfile
        }
    }
}
