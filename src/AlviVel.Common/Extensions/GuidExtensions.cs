using AlviVel.Common.Converters;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace AlviVel.Common.Extensions
{
    public static class GuidExtensions
    {
        private static readonly int NumberOfBytesInGuid = 16;
        /// <summary>
        /// 16 bytes × 8 gives a 128-bit block, which is the AES block size.
        /// </summary>
        private static readonly int BlockSize = NumberOfBytesInGuid * 8;
        /// <summary>
        /// These 16-character ASCII strings give a 128-bit key and a 16-byte IV, which match what
        /// AES needs for this key and block size.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER!");
        private static readonly byte[] InitialisationVector = Encoding.ASCII.GetBytes("Activity Monitor");

        [return: NoNullReturnValue]
        public static string Obfuscate(this Guid guid)
        {
            var bytes = guid.ToByteArray();
            var encryptedBytes = default(byte[]);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.BlockSize = BlockSize;
                // No padding is needed because a Guid is exactly one 16-byte block, so the
                // ciphertext is also 16 bytes.
                aes.Padding = PaddingMode.None;
                aes.IV = InitialisationVector;
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                using (var memoryStream = new MemoryStream())
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(bytes, 0, NumberOfBytesInGuid);
                    // Flushing the final block writes the encrypted block into the memory stream
                    // before it is read out.
                    cryptoStream.FlushFinalBlock();
                    encryptedBytes = memoryStream.ToArray();
                }
            }

            return HexStringConverter.StringFromBytes(encryptedBytes);
        }

        public static Guid Deobfuscate([NoNullArgument] string obfuscatedGuid)
        {
            // The input must be hex text with two characters per byte, so it must be exactly 32
            // characters long.
            if (obfuscatedGuid.Length != NumberOfBytesInGuid * 2) throw new ArgumentException($"The obfuscated Guid must have {NumberOfBytesInGuid} bytes", nameof(obfuscatedGuid));

            var encryptedBytes = HexStringConverter.BytesFromString(obfuscatedGuid);
            var decryptedBytes = new byte[NumberOfBytesInGuid];

            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.BlockSize = BlockSize;
                aes.Padding = PaddingMode.None;
                aes.IV = InitialisationVector;
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (var memoryStream = new MemoryStream(encryptedBytes.ToArray()))
                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read)) 
                    cryptoStream.Read(decryptedBytes, 0, NumberOfBytesInGuid);
            }

            return new Guid(decryptedBytes);
        }

        [return: NoNullReturnValue]
        public static Id<T> ToId<T>(this Guid id) => new Id<T>(id);
    }
}
