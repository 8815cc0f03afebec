/*
 * Message carrying an auth id as a Guid.
 */
using System;

namespace AlviVel.Mobile.Services.Messaging
{
    public class EmailVerifiedMessage : IMessage
    {
        public EmailVerifiedMessage(Guid userId)
        {
            AuthId = userId;
        }

        /// <summary>
        /// A null or unparsable string leaves AuthId as Guid.Empty instead of throwing.
        /// </summary>
        public EmailVerifiedMessage(string authId)
        {
            var authGuid = Guid.Empty;
            if (Guid.TryParse(authId, out authGuid))
            {
                AuthId = authGuid;
            }
        }

        public Guid AuthId { get; set; }
    }
}
