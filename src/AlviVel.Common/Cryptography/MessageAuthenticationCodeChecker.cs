/*
 * Verifies a supplied hash by recomputing it from the request with the wrapped
 * MessageAuthenticationCode and comparing the two strings.
 */
using System;

namespace AlviVel.Common.Cryptography
{
    using HashRequest;

    public class MessageAuthenticationCodeChecker
    {
        private readonly MessageAuthenticationCode _hasher;

        public MessageAuthenticationCodeChecker(MessageAuthenticationCode hasher)
        {
            if (hasher == null)
                throw new ArgumentNullException(nameof(hasher));
            
            _hasher = hasher;
        }
        
        public bool HashMatched(IHashRequest request, string hash)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            if (hash == null)
                throw new ArgumentNullException(nameof(hash));
            
            var hashOn = _hasher.GetHash(request);

            // string.Equals is ordinal and case-sensitive, so the hash must match character for
            // character.
            return string.Equals(hashOn, hash);
        }
    }
}
