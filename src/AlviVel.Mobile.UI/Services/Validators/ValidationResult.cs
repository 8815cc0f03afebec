/*
 * Holds one validation outcome: a flag, a message and an error value. Valid is one shared instance
 * with only IsValid set.
 */
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Mobile.UI.Services.Validators
{
    public class ValidationResult
    {
        public bool IsValid { get; set; }
        public string Message { get; set; }
        public UserValidatorError Error { get; set; }

        public static readonly ValidationResult Valid = new ValidationResult {IsValid = true};
    }
}
