/*
 * Validates a user's email, password and mobile number. Each check returns a ValidationResult and
 * adds one to TotalErrors when it fails. The checks can be run in any order on one instance, and
 * the total keeps growing, because nothing here resets it. Email and password are required. The
 * mobile number is optional and is checked only when it is non-empty. Email and phone formats come
 * from the shared validation rules, and the password uses the pattern defined here.
 */
using System.Text.RegularExpressions;
using AlviVel.Common.Shared.Validation;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Services.Validators
{
    public class UserValidator : BaseValidator
    {
        /// <summary>
        /// Requires six or more characters, none of them line breaks. The (?=.*) lookahead always
        /// matches, so it adds no rule. For example, "abc123" passes and "abc12" fails.
        /// </summary>
        public static readonly string ValidPasswordMatchRegex = "^(?=.*).{6,}$";

        public UserValidator()
        {
        }

        public UserValidator(int initialErrors)
            : base(initialErrors)
        {
        }

        /// <summary>
        /// Passing false starts the count at 1, so the instance already reports an error before any
        /// check runs. Passing true leaves TotalErrors untouched.
        /// </summary>
        public UserValidator(bool valid)
        {
            if (!valid)
                TotalErrors = 1;
        }

        public ValidationResult ValidateEmail(string email)
        {
            var valid = ValidationResult.Valid;
            // Input that is only whitespace counts as missing, so it gets the missing error and
            // not the invalid one.
            if (string.IsNullOrWhiteSpace(email))
            {
                valid = new ValidationResult {IsValid = false, Message = ValidatorResources.UserEmailMissingError, Error = UserValidatorError.UserEmailMissingError};
                TotalErrors++;
            }
            else if (!ValidEmailMatch(email))
            {
                valid = new ValidationResult {IsValid = false, Message = ValidatorResources.UserEmailInvalidError, Error = UserValidatorError.UserEmailInvalidError};
                TotalErrors++;
            }
            return valid;
        }

        public ValidationResult ValidatePassword(string password)
        {
            var valid = ValidationResult.Valid;
            // Only non-blank passwords reach the pattern. Blank ones stop here with the missing
            // error.
            if (string.IsNullOrWhiteSpace(password))
            {
                valid = new ValidationResult {IsValid = false, Message = ValidatorResources.UserPasswordMissingError, Error = UserValidatorError.UserPasswordMissingError};
                TotalErrors++;
            }
            else if (!ValidPasswordMatch(password))
            {
                valid = new ValidationResult()
                {
                    IsValid = false,
                    Message = ValidatorResources.UserPasswordInvalidError,
                    Error = UserValidatorError.UserPasswordInvalidError,
                };
                TotalErrors++;
            }
            return valid;
        }

        public ValidationResult ValidateMobileNumber(string phoneNumber)
        {
            var valid = ValidationResult.Valid;

            // Null or empty input is valid. A number made only of whitespace is not empty, so it
            // goes on to the format check.
            if (string.IsNullOrEmpty(phoneNumber) == false && !ValidPhoneNumberMatch(phoneNumber))
            {
                valid = new ValidationResult {IsValid = false, Message = ValidatorResources.UserMobileNumberInvalidError, Error = UserValidatorError.UserMobileNumberInvalidError}
                ;
                TotalErrors++;
            }

            return valid;
        }

        public bool ValidEmailMatch(string email) =>
            AlviVel.Common.Shared.Validation.UserValidator.IsValidEmailMatch(email);

        public bool ValidPhoneNumberMatch(string phoneNumber) =>
            AlviVel.Common.Shared.Validation.UserValidator.IsValidMobileNumberMatch(phoneNumber);

        public bool ValidPasswordMatch(string password)
        {
            return Regex.IsMatch(password, ValidPasswordMatchRegex, RegexOptions.CultureInvariant);
        }
    }
}
