/*
 * Message carrying an email address for password recovery, stored as given without validation.
 */
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging
{
    public class PasswordRecoveryMessage : IMessage
    {
        public PasswordRecoveryMessage(string emailAddress)
        {
            EmailAddress = emailAddress;
        }

        public string EmailAddress { get; set; }
    }
}
