using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Client.Auth
{
    /// <summary>
    /// The result of an identity call: Success, with credentials when the call yields them, or
    /// Error with the errors the server sent.
    /// </summary>
    public class AuthResponse
    {
        private AuthResponse(bool isSuccess, IAuthCredentials credentials, IEnumerable<AuthError> errors)
        {
            IsSuccess = isSuccess;
            Credentials = credentials;
            Errors = errors;
        }

        public bool IsSuccess { get; }

        public IAuthCredentials Credentials { get; }

        public IEnumerable<AuthError> Errors { get; }

        public static AuthResponse Success(IAuthCredentials credentials = null) =>
            new AuthResponse(true, credentials, new List<AuthError>());

        public static AuthResponse Error(IEnumerable<AuthError> errors) =>
            new AuthResponse(false, null, errors);
    }
}
