namespace AlviVel.Mobile.Messaging
{

    /// <summary>
    /// Message broadcast when connection is reestablished.
    /// </summary>
    public class ReconnectedMessage : IMessage
    {
        /// <summary>
        /// Carries no data; the message type alone signals reconnection.
        /// </summary>
        public ReconnectedMessage()
        {
        }
    }
}
