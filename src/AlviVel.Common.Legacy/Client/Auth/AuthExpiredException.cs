using System;

namespace AlviVel.Common.Legacy.Client.Auth
{
    /// <summary>
    /// The access token has expired and could not be renewed, so the user has to sign in again.
    /// </summary>
    public class AuthExpiredException : Exception
    {
        public AuthExpiredException(string message) : base(message)
        {
        }
    }
}
