/*
 * Gives static, name-keyed access to the sign-in, password and account-creation strings held in
 * one embedded resource table. One ResourceManager is created on first read and shared by all
 * properties. Each property passes its own name and the settable Culture to GetString on every
 * read, so a Culture change shows on the next access. No string is formatted or combined here.
 */
using System.Globalization;
using System.Resources;

namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The localised strings of signing in and creating an account, read from AuthResources.resx.
    /// </summary>
    public static class AuthResources
    {
        /// <summary>
        /// Null until ResourceManager is first read; nothing in this class clears or replaces it
        /// afterwards.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// Built lazily with ??= and no lock, so simultaneous first reads may each create a
        /// manager; this is harmless because every instance points at the same resource. If the
        /// base name does not match the embedded manifest name, lookups throw
        /// MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("AlviVel.Mobile.UI.Resources.AuthResources", typeof(AuthResources).Assembly);

        /// <summary>
        /// The culture to look strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The nameof key ties each property to its resx entry by name alone. Rename both together,
        /// or the lookup finds nothing and returns null.
        /// </summary>
        public static string AccountCreationUnexpectedFailure => ResourceManager.GetString(nameof(AccountCreationUnexpectedFailure), Culture);

        public static string AgreementTitle => ResourceManager.GetString(nameof(AgreementTitle), Culture);

        /// <summary>
        /// CreateAccountConfirmationPassword and CreateAccountPasswordAgain are distinct keys; each
        /// returns its own stored text, and neither falls back to the other.
        /// </summary>
        public static string CreateAccountConfirmationPassword => ResourceManager.GetString(nameof(CreateAccountConfirmationPassword), Culture);

        public static string CreateAccountEmailAddress => ResourceManager.GetString(nameof(CreateAccountEmailAddress), Culture);

        public static string CreateAccountPassword => ResourceManager.GetString(nameof(CreateAccountPassword), Culture);

        public static string CreateAccountPasswordAgain => ResourceManager.GetString(nameof(CreateAccountPasswordAgain), Culture);

        public static string CreateAccountPasswordDescription => ResourceManager.GetString(nameof(CreateAccountPasswordDescription), Culture);

        public static string CreateAccountPasswordsDifferentError => ResourceManager.GetString(nameof(CreateAccountPasswordsDifferentError), Culture);

        public static string CreateAccountPrivacyPolicy => ResourceManager.GetString(nameof(CreateAccountPrivacyPolicy), Culture);

        public static string CreateAccountSecurityCheckPasswordError => ResourceManager.GetString(nameof(CreateAccountSecurityCheckPasswordError), Culture);

        public static string CreateAccountSecurityDetail => ResourceManager.GetString(nameof(CreateAccountSecurityDetail), Culture);

        public static string CreateAccountSecurityTitle => ResourceManager.GetString(nameof(CreateAccountSecurityTitle), Culture);

        public static string CreateAccountTapNext => ResourceManager.GetString(nameof(CreateAccountTapNext), Culture);

        /// <summary>
        /// The two numbered terms descriptions are separate lookups, so their order and joining are
        /// decided by whoever displays them.
        /// </summary>
        public static string CreateAccountTermsDescription1 => ResourceManager.GetString(nameof(CreateAccountTermsDescription1), Culture);

        public static string CreateAccountTermsDescription2 => ResourceManager.GetString(nameof(CreateAccountTermsDescription2), Culture);

        public static string CreateAccountTermsOfUse => ResourceManager.GetString(nameof(CreateAccountTermsOfUse), Culture);

        public static string CreateAccountTitle => ResourceManager.GetString(nameof(CreateAccountTitle), Culture);

        public static string CreateAccountVerifyAccountAction => ResourceManager.GetString(nameof(CreateAccountVerifyAccountAction), Culture);

        public static string CreateAccountVerifyAccountChangeEmail => ResourceManager.GetString(nameof(CreateAccountVerifyAccountChangeEmail), Culture);

        public static string CreateAccountVerifyAccountDetail => ResourceManager.GetString(nameof(CreateAccountVerifyAccountDetail), Culture);

        public static string CreateAccountVerifyAccountResendEmail => ResourceManager.GetString(nameof(CreateAccountVerifyAccountResendEmail), Culture);

        /// <summary>
        /// The alert's title and content are read as two independent keys.
        /// </summary>
        public static string CreateAccountWaitingForEmailConfirmationAlertContent => ResourceManager.GetString(nameof(CreateAccountWaitingForEmailConfirmationAlertContent), Culture);

        public static string CreateAccountWaitingForEmailConfirmationAlertTitle => ResourceManager.GetString(nameof(CreateAccountWaitingForEmailConfirmationAlertTitle), Culture);

        public static string ForgotPasswordButton => ResourceManager.GetString(nameof(ForgotPasswordButton), Culture);

        public static string ForgotPasswordDetail => ResourceManager.GetString(nameof(ForgotPasswordDetail), Culture);

        public static string ForgotPasswordDetailSubtitle => ResourceManager.GetString(nameof(ForgotPasswordDetailSubtitle), Culture);

        public static string ForgotPasswordTitle => ResourceManager.GetString(nameof(ForgotPasswordTitle), Culture);

        public static string IdentityErrorFallback => ResourceManager.GetString(nameof(IdentityErrorFallback), Culture);

        public static string PasswordCheckDetail => ResourceManager.GetString(nameof(PasswordCheckDetail), Culture);

        public static string PasswordCheckEmailAddress => ResourceManager.GetString(nameof(PasswordCheckEmailAddress), Culture);

        public static string PasswordCheckTitle => ResourceManager.GetString(nameof(PasswordCheckTitle), Culture);

        /// <summary>
        /// BottomLine and Line1 to Line3 are four independent keys; the order they are shown in is
        /// set where they are read, not by their names.
        /// </summary>
        public static string PasswordReminderTextBottomLine => ResourceManager.GetString(nameof(PasswordReminderTextBottomLine), Culture);

        public static string PasswordReminderTextLine1 => ResourceManager.GetString(nameof(PasswordReminderTextLine1), Culture);

        public static string PasswordReminderTextLine2 => ResourceManager.GetString(nameof(PasswordReminderTextLine2), Culture);

        public static string PasswordReminderTextLine3 => ResourceManager.GetString(nameof(PasswordReminderTextLine3), Culture);

        public static string PasswordReminderTitle => ResourceManager.GetString(nameof(PasswordReminderTitle), Culture);

        public static string PasswordShowCheckbox => ResourceManager.GetString(nameof(PasswordShowCheckbox), Culture);

        /// <summary>
        /// The SignIn strings, such as button, field labels and error texts, are each a separate
        /// lookup with no shared formatting.
        /// </summary>
        public static string SignInButton => ResourceManager.GetString(nameof(SignInButton), Culture);

        public static string SignInEmailAddress => ResourceManager.GetString(nameof(SignInEmailAddress), Culture);

        public static string SignInErrorTitle => ResourceManager.GetString(nameof(SignInErrorTitle), Culture);

        public static string SignInLoginError => ResourceManager.GetString(nameof(SignInLoginError), Culture);

        public static string SignInPassword => ResourceManager.GetString(nameof(SignInPassword), Culture);

        public static string SignInPleaseTryAgain => ResourceManager.GetString(nameof(SignInPleaseTryAgain), Culture);

        public static string SignInTitle => ResourceManager.GetString(nameof(SignInTitle), Culture);

        /// <summary>
        /// The properties run in alphabetical order of key. A new string needs a same-named resx
        /// entry, or GetString returns null for it.
        /// </summary>
        public static string TermsAndPrivacyPolicyDescription => ResourceManager.GetString(nameof(TermsAndPrivacyPolicyDescription), Culture);
    }
}
