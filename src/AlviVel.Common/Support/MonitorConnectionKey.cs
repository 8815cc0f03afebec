/*
 * Six-byte key that is either parsed from hex text, with dashes ignored, or filled from a
 * cryptographic random source. It can be rendered back to hex.
 */
using AlviVel.Common.Converters;
using System;
using System.Linq;
using System.Security.Cryptography;

namespace AlviVel.Common.Support
{
    public class MonitorConnectionKey
    {
        private const int ByteCount = 6;

        public MonitorConnectionKey(byte[] bytes) {
            if (bytes == null) {
                throw new ArgumentNullException(nameof(bytes));
            }
            // Parse relies on this check, so hex text that decodes to any length other than six
            // bytes is refused.
            if (bytes.Length != ByteCount) {
                throw new ArgumentException($"Expected {ByteCount} bytes, got {bytes.Length}", nameof(bytes));
            }
            // The array is kept as given and Bytes returns that same array, so later writes to it
            // change the key.
            _bytes = bytes;
        }

        public static MonitorConnectionKey Parse(string hexString) {
            if (hexString == null) {
                throw new ArgumentNullException(nameof(hexString));
            }
            hexString = hexString.Replace("-", "");
            return new MonitorConnectionKey(HexStringConverter.BytesFromString(hexString).ToArray());
        }

        public static MonitorConnectionKey Generate() {
            byte[] bytes = new byte[ByteCount];
            using (var generator = new RNGCryptoServiceProvider()) {
                generator.GetBytes(bytes);
            }
            return new MonitorConnectionKey(bytes);
        }

        public byte[] Bytes => _bytes;
        public string AsString => HexStringConverter.StringFromBytes(Bytes);

        private readonly byte[] _bytes;
    }
}
