/*
 * Hashes a request's message with HMAC-SHA1 under the key held by the base class, appending a salt
 * first and returning URL-safe Base64 text.
 */
using System;

namespace AlviVel.Common.Cryptography
{
    using System.Security.Cryptography;
    using System.Text;
    using HashRequest;
    using Microsoft.IdentityModel.Tokens;

    public class PublicLinkHmacHasher : MessageAuthenticationCode
    {
        private readonly string _salt;

        public PublicLinkHmacHasher(string key, string salt)
        : base(key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (salt == null)
                throw new ArgumentNullException(nameof(salt));

            _salt = salt;
        }
        
        public override string GetHash(IHashRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            
            // The salt goes after the message, so "abc" with salt "xyz" hashes "abcxyz".
            var message = request.GetMessage() + _salt;

            var messageBytes = Encoding.UTF8.GetBytes(message);
        
            string hash;
            using (var hmacSha1 = new HMACSHA1(_cryptographicKey))
            {
                var hashBytes = hmacSha1.ComputeHash(messageBytes);
                // A 20-byte SHA-1 MAC encodes to 27 characters without padding, using '-' and '_'
                // in place of '+' and '/'.
                hash = Base64UrlEncoder.Encode(hashBytes);
            }

            return hash;
        }
    }
}
