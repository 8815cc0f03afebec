/*
 * Keeps a running error count, where zero means valid, and offers regex checks for email and phone
 * text that callers can count failures against.
 */
using System.Text.RegularExpressions;

namespace AlviVel.Mobile.Validators
{
    public class BaseValidator
    {
        public static readonly string ValidEmailMatchRegex = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";
        public static readonly string ValidMobileNumberMatchRegex = @"^\+?(\d[\d-. ]+)?(\([\d-. ]+\))?[\d-. ]+\d$";

        public int TotalErrors;

        /// <summary>
        /// True only when the count is exactly zero, so any nonzero count, including a negative one
        /// passed to the constructor, reads as invalid.
        /// </summary>
        public bool Valid => TotalErrors == 0;

        public BaseValidator() { }

        public BaseValidator(int initialErrors)
        {
            TotalErrors = initialErrors;
        }

        public bool ValidEmailMatch(string email)
        {
            return Regex.IsMatch(email, ValidEmailMatchRegex, RegexOptions.CultureInvariant);
        }

        public bool ValidPhoneNumberMatch(string mobile)
        {
            return Regex.IsMatch(mobile, ValidMobileNumberMatchRegex, RegexOptions.CultureInvariant);
        }
    }
}
