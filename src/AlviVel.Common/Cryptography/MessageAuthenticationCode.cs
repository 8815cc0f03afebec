/*
 * Base for keyed hashers: the constructor stores the key's UTF-8 bytes for subclasses, which turn
 * an IHashRequest's message into a hash string.
 */
namespace AlviVel.Common.Cryptography
{
    using System.Security.Cryptography;
    using System.Text;
    using HashRequest;
    using Microsoft.IdentityModel.Tokens;
    
    public abstract class MessageAuthenticationCode
    {
        protected byte[] _cryptographicKey;

        protected MessageAuthenticationCode(string key)
        {
            _cryptographicKey = Encoding.UTF8.GetBytes(key);
        }

        public abstract string GetHash(IHashRequest request);
    }    
}
