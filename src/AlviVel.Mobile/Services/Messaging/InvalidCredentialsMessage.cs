/*
 * Carries no data; its type alone tells subscribers that the event happened.
 */
namespace AlviVel.Mobile.Messaging
{
    public class InvalidCredentialsMessage : IMessage
    {
    }
}
