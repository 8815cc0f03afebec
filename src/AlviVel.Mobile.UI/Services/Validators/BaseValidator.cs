/*
 * Counts validation errors in a public field. It is valid exactly when the count is zero, starting
 * from zero or a given number.
 */
namespace AlviVel.Mobile.UI.Services.Validators
{
    public class BaseValidator
    {
        public int TotalErrors;

        public bool Valid => TotalErrors == 0;

        public BaseValidator()
        {}

        public BaseValidator(int initialErrors) => TotalErrors = initialErrors;
    }
}
