namespace AlviVel.Mobile.Messaging.Navigation
{
    /// <summary>
    /// Message dispatched to force walk page to revert to stack.
    /// </summary>
    public class PopWalkPageMessage : IMessage
    {
        /// <summary>
        /// Carries no data; receiving the type alone triggers the pop.
        /// </summary>
        public PopWalkPageMessage() { }
    }
}
