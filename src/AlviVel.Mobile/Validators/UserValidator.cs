namespace AlviVel.Mobile.Validators
{
    using System.Text.RegularExpressions;
    using AlviVel.Mobile.Resources;

    /// <summary>
    /// User validator.
    /// </summary>
    public class UserValidator : BaseValidator
    {
        /// <summary>
        /// The valid password match regex.
        /// </summary>
        public static readonly string ValidPasswordMatchRegex = "^(?=.*).{6,}$";

        /// <summary>
        /// Initializes a new instance of the <see cref="UserValidator"/> class.
        /// </summary>
        public UserValidator()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserValidator"/> class.
        /// </summary>
        /// <param name="initialErrors"> Initial errors. </param>
        public UserValidator(int initialErrors)
            : base(initialErrors)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserValidator"/> class.
        /// </summary>
        /// <param name="valid"> If set to <c>true</c> valid. </param>
        public UserValidator(bool valid)
        {
            // A false flag seeds one error so the validator starts out failing; a true flag leaves
            // the count as the base constructor set it.
            if (!valid)
            {
                this.TotalErrors = 1;
            }
        }

        /// <summary>
        /// Validates the email.
        /// </summary>
        /// <returns> The email. </returns>
        /// <param name="email"> Email. </param>
        public ValidationResult ValidateEmail(string email)
        {
            // Each failing call adds one to TotalErrors, so checking the same bad input twice
            // counts it twice. Passing calls return the shared Valid instance.
            var res = ValidationResult.Valid;

            // Whitespace-only input counts as missing and gets the missing message; the format
            // check only sees non-blank input.
            if (string.IsNullOrWhiteSpace(email))
            {
                res = new ValidationResult() { IsValid = false, Message = ValidatorResources.UserEmailMissingError };
                ++TotalErrors;
            }
            else if (!this.ValidEmailMatch(email))
            {
                res = new ValidationResult() { IsValid = false, Message = ValidatorResources.UserEmailInvalidError };
                ++TotalErrors;
            }

            return res;
        }

        /// <summary>
        /// Validates the password.
        /// </summary>
        /// <returns> The password. </returns>
        /// <param name="password"> Password. </param>
        public ValidationResult ValidatePassword(string password)
        {
            var res = ValidationResult.Valid;

            // Blank passwords are reported as missing before the pattern runs, so the pattern
            // never sees null.
            if (string.IsNullOrWhiteSpace(password))
            {
                res = new ValidationResult() { IsValid = false, Message = ValidatorResources.UserPasswordMissingError };
                ++TotalErrors;
            }
            else if (!this.ValidPasswordMatch(password))
            {
                res = new ValidationResult() { IsValid = false, Message = ValidatorResources.UserPasswordInvalidError };
                ++TotalErrors;
            }

            return res;
        }

        /// <summary>
        /// Validates the first name.
        /// </summary>
        /// <returns> The first name. </returns>
        /// <param name="name"> Name. </param>
        public ValidationResult ValidateFirstName(string name)
        {
            var res = ValidationResult.Valid;

            // First and last names are only checked for presence, not content.
            if (string.IsNullOrWhiteSpace(name))
            {
                res = new ValidationResult() { IsValid = false, Message = ValidatorResources.UserFirstNameMissingError };
                ++TotalErrors;
            }

            return res;
        }

        /// <summary>
        /// Validates the last name.
        /// </summary>
        /// <returns> The last name. </returns>
        /// <param name="name"> Name. </param>
        public ValidationResult ValidateLastName(string name)
        {
            var res = ValidationResult.Valid;

            if (string.IsNullOrWhiteSpace(name))
            {
                res = new ValidationResult() { IsValid = false, Message = ValidatorResources.UserLastNameMissingError };
                ++TotalErrors;
            }

            return res;
        }

        /// <summary>
        /// Validates the postal code.
        /// </summary>
        /// <returns> The postal code. </returns>
        /// <param name="postcode"> Postcode. </param>
        public ValidationResult ValidatePostalCode(string postcode)
        {
            // Any postcode, including null or empty, passes and never adds an error.
            return ValidationResult.Valid;
        }

        /// <summary>
        /// Validates the mobile number.
        /// </summary>
        /// <returns> The mobile number. </returns>
        /// <param name="phoneNumber"> Phone number. </param>
        public ValidationResult ValidateMobileNumber(string phoneNumber)
        {
            var res = ValidationResult.Valid;

            // The number is optional: null or empty passes. Whitespace-only input is not treated
            // as empty and goes to the pattern check.
            if (!string.IsNullOrEmpty(phoneNumber) && !this.ValidPhoneNumberMatch(phoneNumber))
            {
                res = new ValidationResult() { IsValid = false, Message = ValidatorResources.UserMobileNumberInvalidError };
                ++this.TotalErrors;
            }

            return res;
        }

        /// <summary>
        /// Valids the password match.
        /// </summary>
        /// <returns><c>true</c>, if password match was valided, <c>false</c> otherwise.</returns>
        /// <param name="password">Password.</param>
        public bool ValidPasswordMatch(string password)
        {
            // The lookahead (?=.*) always succeeds, so the pattern only requires six or more
            // characters on one line. Regex.IsMatch throws ArgumentNullException for null input.
            return Regex.IsMatch(password, ValidPasswordMatchRegex, RegexOptions.CultureInvariant);
        }
    }
}
