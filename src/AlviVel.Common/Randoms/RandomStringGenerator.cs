/*
 * Builds a string of the requested length, picking each character from validCharacters with a
 * cryptographic random number generator.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Randoms
{
    public class RandomStringGenerator
    {
        public string GenerateRandomString(char[] validCharacters, int length)
        {
            if (validCharacters == null)
            {
                throw new ArgumentNullException(nameof(validCharacters));
            }

            var stringBuilder = new StringBuilder();
            using (var random = new RNGCryptoServiceProvider())
            {
                var uint32Buffer = new byte[sizeof(int)];
                for (var i = 0; i < length; i++)
                {
                    random.GetBytes(uint32Buffer);
                    // Reduces the random value modulo the character count to get an index in
                    // range; for example, 1000 with 62 characters gives index 8.
                    var index = (int) (BitConverter.ToUInt16(uint32Buffer, 0) % (uint) validCharacters.Length);
                    stringBuilder.Append(validCharacters[index]);
                }
            }
            return (string)new NonEmptyString(stringBuilder.ToString());
        }
    }
}
