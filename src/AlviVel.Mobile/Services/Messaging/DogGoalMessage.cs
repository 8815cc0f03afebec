using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Changes the dog's exercise goal
    /// </summary>
    public class DogGoalMessage : IMessage
    {
        /// <summary>
        /// Statuses that this message can respond with.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Ensures that it has changed.
            /// </summary>
            Changed,

            /// <summary>
            /// The goal change was cancelled.
            /// </summary>
            Cancelled,
            Success
        }

        /// <summary>
        /// Dog concerned.
        /// </summary>
        public Dog Dog { get; set; }

        /// <summary>
        /// The exercise goal that should be set in the merged result.
        /// </summary>
        public int ExerciseGoal { get; set; }

        /// <summary>
        /// Whether we should keep existing (false) or overwrite (true) the goal data.
        /// Based on user input from a dialog to confirm.
        /// </summary>
        public bool HasOverridden { get; set; }

        /// <summary>
        /// The possible status that this can be.
        /// </summary>
        public Status Result { get; set; }

    }
}
