/*
 * Supplies the user profile pages' text as static properties, each looking up the resx entry named
 * after the property through one lazily built ResourceManager. Reads use the shared Culture, or
 * the current UI culture when Culture is null, and a key absent from every fallback culture yields
 * null.
 */
using System.Globalization;
using System.Resources;

namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The localised strings of the user profile pages, read from UserProfileResources.resx.
    /// </summary>
    public static class UserProfileResources
    {
        private static ResourceManager _resourceManager;

        /// <summary>
        /// Built only on the first read and then shared by every accessor. If the resx is moved or
        /// renamed without updating this base name, lookups fail with
        /// MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("AlviVel.Mobile.UI.Resources.UserProfileResources", typeof(UserProfileResources).Assembly);

        /// <summary>
        /// The culture to look strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The Message and Title of each dialog are separate lookups. Changing Culture between the
        /// two reads can mix languages in one dialog.
        /// </summary>
        public static string UserProfileDeleteAlertDialogMessage => ResourceManager.GetString(nameof(UserProfileDeleteAlertDialogMessage), Culture);

        public static string UserProfileDeleteAlertDialogTitle => ResourceManager.GetString(nameof(UserProfileDeleteAlertDialogTitle), Culture);

        public static string UserProfileDetailsPanelTitle => ResourceManager.GetString(nameof(UserProfileDetailsPanelTitle), Culture);

        public static string UserProfileEmailFailedDialogMessage => ResourceManager.GetString(nameof(UserProfileEmailFailedDialogMessage), Culture);

        public static string UserProfileEmailFailedDialogTitle => ResourceManager.GetString(nameof(UserProfileEmailFailedDialogTitle), Culture);

        public static string UserProfileEmailSentButton => ResourceManager.GetString(nameof(UserProfileEmailSentButton), Culture);

        public static string UserProfileModalTitle => ResourceManager.GetString(nameof(UserProfileModalTitle), Culture);

        public static string UserProfileRequestDeletionButton => ResourceManager.GetString(nameof(UserProfileRequestDeletionButton), Culture);

        public static string UserProfileRequestDeletionDetails => ResourceManager.GetString(nameof(UserProfileRequestDeletionDetails), Culture);

        public static string UserProfileSignOutAlertDialogMessage => ResourceManager.GetString(nameof(UserProfileSignOutAlertDialogMessage), Culture);

        public static string UserProfileSignOutAlertDialogTitle => ResourceManager.GetString(nameof(UserProfileSignOutAlertDialogTitle), Culture);

        public static string UserProfileViewAllTermsButton => ResourceManager.GetString(nameof(UserProfileViewAllTermsButton), Culture);

        /// <summary>
        /// Like the rest, this key must match the property name exactly, including case.
        /// </summary>
        public static string UserProfileViewAllTermsDetails => ResourceManager.GetString(nameof(UserProfileViewAllTermsDetails), Culture);
    }
}
