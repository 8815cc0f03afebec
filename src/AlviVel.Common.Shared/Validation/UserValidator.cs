using System;
using System.Text.RegularExpressions;

namespace AlviVel.Common.Shared.Validation
{
    /// <summary>
    /// Format checks for the details a user signs up with; the patterns are the ones the app's
    /// sign-up validators use.
    /// </summary>
    public static class UserValidator
    {
        public static readonly string ValidEmailMatchRegex = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        public static readonly string ValidMobileNumberMatchRegex = @"^\+?(\d[\d-. ]+)?(\([\d-. ]+\))?[\d-. ]+\d$";

        public static bool IsValidEmailMatch(string email)
        {
            if (email == null) throw new ArgumentNullException(nameof(email));

            return Regex.IsMatch(email, ValidEmailMatchRegex, RegexOptions.CultureInvariant);
        }

        public static bool IsValidMobileNumberMatch(string mobileNumber)
        {
            if (mobileNumber == null) throw new ArgumentNullException(nameof(mobileNumber));

            return Regex.IsMatch(mobileNumber, ValidMobileNumberMatchRegex, RegexOptions.CultureInvariant);
        }
    }
}
