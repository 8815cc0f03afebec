/*
 * Wraps a six-group hardware address, storing it upper-cased with colon separators and checking
 * its format on construction through IValidatable. Factory methods build the colon form from a
 * Guid's trailing hex digits or from an unbroken run of hex digits. Equality and hashing use the
 * normalized text, so "aa-bb-…" and "AA:BB:…" match.
 */
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Shared.Validation;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias("IeeeAddress")]
    public class IeeeAddress : IValidatable
    {
        public IeeeAddress(string address) {
            if (address == null) {
                throw new ArgumentNullException(nameof(address));
            }
            _address = NormalizeAddressString(address);
            // This runs after normalization, so IsValid sees the stored form.
            FailFastValidator.EnsureValid(this);
        }
        
        private string NormalizeAddressString(string address)
            => address.ToUpper().Replace('-', ':');

        public string Address => _address;

        public bool IsValid => IsValidAddress(Address);

        public static bool IsValidAddress(string address) {
            if (address == null) {
                throw new ArgumentNullException(nameof(address));
            }
            return ValidAddressRegex.IsMatch(address);
        }

        public static IeeeAddress CreateFromLegacyId(Guid legacyId) {
            // The "N" format is 32 hex digits with no dashes. Skipping 20 leaves the last 12,
            // which become six colon-joined pairs, e.g. …001122AABBCC gives 00:11:22:AA:BB:CC.
            var ieeePart = Encoding.UTF8.GetBytes(legacyId.ToString("N").ToUpper()).Skip(20).ToArray();
            var ieeePartAsString = Encoding.UTF8.GetString(ieeePart, 0, ieeePart.Length);
            var parts = Enumerable.Range(0, ieeePartAsString.Length / 2).Select(i => ieeePartAsString.Substring(i * 2, 2));
            return new IeeeAddress(String.Join(":", parts));
        }

        public static IeeeAddress CreateFromDeviceIdString(string deviceIdString) {
            if (deviceIdString == null) {
                throw new ArgumentNullException(nameof(deviceIdString));
            }

            // Integer halving drops an odd trailing character. Whether the pairs form a valid
            // address is left to the constructor.
            var parts = Enumerable.Range(0, deviceIdString.Length / 2).Select(i => deviceIdString.Substring(i * 2, 2).ToUpper());
            return new IeeeAddress(String.Join(":", parts));
        }

        public override bool Equals(object obj)
        {
            if (obj == null) {
                throw new ArgumentNullException(nameof(obj));
            }
            return obj is IeeeAddress && ((IeeeAddress)obj).Address.Equals(Address);
        }

        public override int GetHashCode()
        {
            return _address.GetHashCode();
        }

        private readonly string _address;
        /// <summary>
        /// The pattern accepts either separator, but stored values hold only colons after
        /// normalization.
        /// </summary>
        private static readonly Regex ValidAddressRegex = new Regex("^[0-9A-Fa-f]{2}(?:[-:][0-9A-Fa-f]{2}){5}$");
    }
}
