using System;

namespace AlviVel.Common.Client.Auth
{
    /// <summary>
    /// Carries the credentials that a token refresh returned.
    /// </summary>
    public class RefreshedAccessTokenEventArgs : EventArgs
    {
        public RefreshedAccessTokenEventArgs(ITokenAuthCredentials authCredentials)
        {
            AuthCredentials = authCredentials ?? throw new ArgumentNullException(nameof(authCredentials));
        }

        public ITokenAuthCredentials AuthCredentials { get; }
    }
}
