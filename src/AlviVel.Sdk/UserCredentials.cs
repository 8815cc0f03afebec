/*
 * Immutable holder for a login pair: an Email user name and a plain string password, both required
 * to be non-null at construction and exposed read-only.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.Support;

namespace AlviVel.Sdk
{
    public class UserCredentials
    {
        [NotNull]
        private readonly Email username;

        [NotNull]
        private readonly string password;

        /// <summary>
        /// An empty password string passes these checks; only null is rejected.
        /// </summary>
        public UserCredentials([NotNull] Email userName, [NotNull] string password)
        {
            if (userName == null) throw new ArgumentNullException(nameof(userName));
            if (password == null) throw new ArgumentNullException(nameof(password));

            username = userName;
            this.password = password;
        }

        [NotNull]
        public Email Username => username;

        [NotNull]
        public string Password => password;
    }
}
