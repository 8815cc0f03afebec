/*
 * Holds HTTP Basic credentials, encoding them once in the constructor and building the
 * Authorization header value on each read. It demands HTTPS because the encoded pair is only
 * Base64, not encrypted.
 */
using System;
using System.Text;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Client.Auth
{
    public class BasicAuthCredentials : IHttpAuthCredentials
    {
        private readonly string _encodedCredentials;

        public BasicAuthCredentials(string username, string password)
        {
            if (username == null)
            {
                throw new ArgumentNullException("username", "[NullGuard] username is null.");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password", "[NullGuard] password is null.");
            }

            // The pair is joined with ':' and Base64-encoded from UTF-8, so user "user" and
            // password "pass" give "dXNlcjpwYXNz". A ':' inside the username is not escaped.
            _encodedCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{username}:{password}"));
        }

        public NonEmptyString AuthorizationHeaderValue
        {
            get
            {
                var returnValue = new NonEmptyString($"Basic {_encodedCredentials}");
                if (returnValue == null)
                {
                    throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.Client.Auth.BasicAuthCredentials::AuthorizationHeaderValue()' is null.");
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Overrides the interface default of false.
        /// </summary>
        public bool RequiresHttps => true;
    }
}
