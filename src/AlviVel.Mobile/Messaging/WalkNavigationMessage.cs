namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast on walk navigation, optionally asking the app to reload the current walk state.
    /// </summary>
    public class WalkNavigationMessage : IMessage
    {
        public bool TriggerReload { get; }

        /// <summary>
        /// When false, receivers navigate without reloading the current walk.
        /// </summary>
        public WalkNavigationMessage(bool triggerReload)
        {
            TriggerReload = triggerReload;
        }
    }
}
