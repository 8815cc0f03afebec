/*
 * Numbers the kinds of error an identity call can report; the explicit values keep each code's
 * number independent of member order.
 */
namespace AlviVel.Common.Legacy.Client.Auth
{
    public enum AuthErrorCode {
        DefaultError = 0,
        ConcurrencyFailure = 1,
        PasswordMismatch = 2,
        InvalidToken = 3,
        RecoveryCodeRedemptionFailed = 4,
        LoginAlreadyAssociated = 5,
        InvalidUserName = 6,
        InvalidEmail = 7,
        DuplicateUserName = 8,
        DuplicateEmail = 9,
        InvalidRoleName = 10,
        DuplicateRoleName = 11,
        UserAlreadyHasPassword = 12,
        UserLockoutNotEnabled = 13,
        UserAlreadyInRole = 14,
        UserNotInRole = 15,
        PasswordTooShort = 16,
        PasswordRequiresUniqueChars = 17,
        PasswordRequiresNonAlphanumeric = 18,
        PasswordRequiresDigit = 19,
        PasswordRequiresLower = 20,
        PasswordRequiresUpper = 21,
        InternalError = 22,
        MissingParameter = 23,
        CodeReset = 24,
        EmailUnconfirmed = 25,
        InvalidCredentials = 26,
        ParseError = 27,
        UserNotFound = 28,
        UserLoginAttemptsExceeded = 29,
        EmailError = 30,
        /// <summary>
        /// These five names are aliases for earlier values; for example, UnexpectedServiceError is
        /// 27, the same as ParseError. They compare equal to their target, and ToString on a shared
        /// value may return either name.
        /// </summary>
        UnexpectedServiceError = ParseError,
        CouldNotLogin = InvalidCredentials,
        InvalidResetToken = CodeReset,
        EmailInUse = DuplicateEmail,
        DuplicateUsernameError = DuplicateUserName
    }
}
