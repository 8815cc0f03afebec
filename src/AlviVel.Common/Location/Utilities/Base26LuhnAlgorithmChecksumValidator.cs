/*
 * Accepts an identifier when its letters, weighted with the calculator's alternating doubling, sum
 * to a multiple of 26; non-letters are ignored.
 */
using System;
using System.Linq;

namespace AlviVel.Common.Location.Utilities
{
    public class Base26LuhnAlgorithmChecksumValidator : IChecksumValidator
    {
        public bool IsValid(string identifierWithChecksum)
        {
            if (identifierWithChecksum == null) throw new ArgumentNullException(nameof(identifierWithChecksum), $"[NullGuard] {nameof(identifierWithChecksum)} is null.");
            
            var entries = identifierWithChecksum.ToUpperInvariant().Where(c => c >= 'A' && c <= 'Z');

            var sum = entries
                .Select(c => c - 'A')
                .Select((v, i) => i % 2 == 0 ? v : (2 * v) % 26 + v / 13)
                .Sum();

            // "ABY" gives 0+2+24=26, so it passes. A string with no letters sums to 0 and also
            // passes.
            return sum % 26 == 0;
        }
    }
}
