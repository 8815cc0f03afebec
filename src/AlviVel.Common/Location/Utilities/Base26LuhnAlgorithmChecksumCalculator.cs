/*
 * Computes a base-26 Luhn-style check letter that Base26LuhnAlgorithmChecksumValidator accepts
 * once it is appended to the identifier. Only A–Z count after upper-casing; other characters are
 * skipped.
 */
using System;
using System.Linq;

namespace AlviVel.Common.Location.Utilities
{
    public class Base26LuhnAlgorithmChecksumCalculator : IChecksumCalculator
    {
        public char CalculateChecksumCharacter(string identifierWithoutChecksum)
        {
            if (identifierWithoutChecksum == null) throw new ArgumentNullException(nameof(identifierWithoutChecksum), $"[NullGuard] {nameof(identifierWithoutChecksum)} is null.");
            
            // Letters are indexed from the left. Odd positions are doubled modulo 26, plus 1 for
            // values 13 and above, as in the validator.
            var entries = identifierWithoutChecksum.ToUpperInvariant().Where(c => c >= 'A' && c <= 'Z');

            var sum = entries
                .Select(c => c - 'A')
                .Select((v, i) => i % 2 == 0 ? v : (2 * v) % 26 + v / 13)
                .Sum();

            // Gives the value that lifts the sum to a multiple of 26: "AB" sums 0+2=2, so
            // 25-(27%26)=24, letter Y.
            var checkCodePoint = (25 - (sum + 25) % 26);

            // With an odd letter count the check letter falls on a doubled position, so this
            // inverts the doubling: "B" gives 25, then 13*1+12=25, letter Z, and "BZ" sums
            // 1+24+1=26.
            if (entries.Count() % 2 == 1) checkCodePoint = 13 * (checkCodePoint % 2) + (checkCodePoint / 2);

            return (char)(checkCodePoint + 'A');
        }
    }
}
