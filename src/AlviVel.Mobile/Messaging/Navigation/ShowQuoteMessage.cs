namespace AlviVel.Mobile.Messaging.Navigation
{
    /// <summary>
    /// Asks the insurance page to open the quote.
    /// </summary>
    public class ShowQuoteMessage : IMessage
    {
    }
}
