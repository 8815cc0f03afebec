namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message for changing the goal of the user after assessment.
    /// </summary>
    public class ChangeGoalMessage : IMessage
    {
        /// <summary>
        /// Statuses that this message can respond with.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Yes, overwrite.
            /// </summary>
            Yes,

            /// <summary>
            /// No, don't overwrite.
            /// </summary>
            No,
            AcceptedGoal,
            GoalChanged,
            SetOwnGoal,
            Accepted,
            RequiredChange
        }

        /// <summary>
        /// The result that comes out of the change goal dialog page.
        /// </summary>
        public Status Result { get; set; }
    }
}
