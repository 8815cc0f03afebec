/*
 * Makes and recognises twelve-character referral codes: an F, then ten characters derived by
 * SHA-256 from a benefactor id and a dog id, then one check character derived by SHA-256 from
 * those ten. The derivation is deterministic, so the same pair of ids always gives the same code,
 * and IsAReferralCoupon can test a coupon code's shape and check character without any stored
 * list.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Newtonsoft.Json;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Domain.Life
{
    public class ReferralCode : NonEmptyString
    {
        private const string AllowedCharacters = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        /// <summary>
        /// Matches an F followed by exactly eleven allowed characters: the ten-character body and
        /// then the check character.
        /// </summary>
        private static readonly string ReferralRegex = "^(F[" + AllowedCharacters + "]{11})$";

        [JsonConstructor]
        private ReferralCode(string value) : base(value)
        {
        }

        /// <summary>
        /// The code for this benefactor and this dog; the same pair always gives the same code.
        /// </summary>
        public ReferralCode([NotNull] User benefactor, [NotNull] Dog dog)
            : base(GenerateCode(benefactor ?? throw new ArgumentNullException(nameof(benefactor)), dog ?? throw new ArgumentNullException(nameof(dog))))
        {
        }

        public ReferralCode([NotNull] Identification.Id<User> benefactorId, [NotNull] Identification.Id<Dog> dogId)
            : base(GenerateCode((benefactorId ?? throw new ArgumentNullException(nameof(benefactorId))).AsGuid, (dogId ?? throw new ArgumentNullException(nameof(dogId))).AsGuid))
        {
        }

        [NotNull]
        public static ReferralCode Parse([NotNull]NonEmptyString code)
        {
            if (code == null)
            {
                throw new ArgumentNullException(nameof(code));
            }

            // Only wraps the value; its format and check character are not tested here.
            return new ReferralCode(code.Value);
        }

        public static bool IsAReferralCoupon([NotNull]Coupon coupon)
        {
            if (coupon == null)
            {
                throw new ArgumentNullException(nameof(coupon));
            }

            return IsAReferralCouponCode(coupon.Code.Value);
        }

        [NotNull]
        private static string GenerateCode([NotNull] User user, [NotNull] Dog dog)
        {
            return GenerateCode(user.Id, dog.Id);
        }

        [NotNull]
        private static string GenerateCode(Guid userId, Guid dogId)
        {
            // A Guid in an interpolated string takes its default hyphenated form, so the hashed
            // text, and so the code, depends only on the two ids.
            var first = Hash($"U-{userId}|D-{dogId}", 10);
            // The check character is the hash of the ten body characters, which
            // IsAReferralCouponCode recomputes.
            var last = Hash(first, 1);
            return "F" + first + last;
        }

        private static bool IsAReferralCouponCode([NotNull]string couponCode)
        {
            if (!Regex.IsMatch(couponCode, ReferralRegex))
            {
                return false;
            }

            // Positions 1 to 10 are the body and position 11 is the check character, mirroring "F"
            // + first + last.
            var couponCodeWithoutPrefixAndCheckDigit = couponCode.Substring(1, 10);
            var checkDigit = couponCode.Substring(11, 1);

            var checkDigitFromRemainingDigits = Hash(couponCodeWithoutPrefixAndCheckDigit, 1);

            return checkDigitFromRemainingDigits == checkDigit;
        }
        
        [NotNull]
        private static string Hash([NotNull] string input, int length)
        {
            if (length > 40)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }

            var sha = new SHA256Managed();
            var bytes = Encoding.ASCII.GetBytes(input);
            
            // Each of the first length hash bytes becomes one character through its low five bits;
            // for example, byte 199 gives 199 & 31 = 7, which is the character '9'.
            return new string(
                sha.ComputeHash(bytes)
                    .Take(length)
                    .Select(b => AllowedCharacters[b & (AllowedCharacters.Length - 1)])
                    .ToArray());
        }
    }
}
