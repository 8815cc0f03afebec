/*
 * Failure codes for user email, password and mobile number checks, where None, listed first, is
 * the default value.
 */
namespace AlviVel.Common.Shared.Validation
{
    public enum UserValidatorError
    {
        None,
        UserEmailMissingError,
        UserEmailInvalidError,
        UserPasswordMissingError,
        UserPasswordInvalidError,
        UserMobileNumberInvalidError
    }
}
