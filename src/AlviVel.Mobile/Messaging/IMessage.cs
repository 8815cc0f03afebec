namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Marks a type that can be sent and subscribed to through <see cref="IMessenger"/>.
    /// </summary>
    public interface IMessage
    {
    }
}
