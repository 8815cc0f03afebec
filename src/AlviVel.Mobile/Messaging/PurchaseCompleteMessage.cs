namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast when a purchase has completed.
    /// </summary>
    public class PurchaseCompleteMessage : IMessage
    {
    }
}
