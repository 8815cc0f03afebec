using System.Text.RegularExpressions;

namespace AlviVel.Mobile.UI.ViewModels.UserAccount
{
    /// <summary>
    /// Insurance needs a UK mobile number: 07 followed by nine digits, or the same number written
    /// with the +44 or 0044 country prefix in place of the leading 0. Spaces, dashes, dots and
    /// brackets between the digits are ignored.
    /// </summary>
    public class InsurancePhoneNumberValidator : IInsurancePhoneNumberValidator
    {
        private static readonly Regex Separators = new Regex(@"[\s\-\.\(\)]", RegexOptions.CultureInvariant);
        private static readonly Regex UkMobileNumber = new Regex(@"^(?:\+44|0044|0)7\d{9}$", RegexOptions.CultureInvariant);

        public bool IsValid(string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                return false;

            return UkMobileNumber.IsMatch(Separators.Replace(phoneNumber, string.Empty));
        }
    }
}
