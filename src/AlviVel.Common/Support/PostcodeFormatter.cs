/*
 * Rebuilds a UK postcode's spacing by removing all spaces and placing one before the last three
 * characters.
 */
using System;

namespace AlviVel.Common.Support
{
    public class PostcodeFormatter : IPostcodeFormatter
    {
        public string FormatUKPostcodeUsingWhitespace(string postcode)
        {
            if (postcode == null) {
                throw new ArgumentNullException(nameof(postcode));
            }
            postcode = postcode.Replace(" ", "");

            // Three or fewer characters have no split point and come back without a space.
            if (postcode.Length <= 3)
            {
                return postcode;
            }

            // This takes everything before the last three characters: "SW1A1AA" gives "SW1A", and
            // then "SW1A 1AA".
            var separator = postcode.Substring(0, postcode.Length - 3);
            return postcode.Replace(separator, separator+" ").TrimEnd();
        }
    }
}
