namespace AlviVel.Mobile.Utilities
{
    using System;
    using System.Globalization;
    using Xamarin.Forms;
    using IoC;
    using Extensions;
    using Services.Config;

    /// <summary>
    /// Open url helpers. Contains helper methods for opening different destinations
    /// in the mobile phone's default web browser.
    /// </summary>
    public static class OpenUrlHelper
    {
        private static IConfig _config;

        /// <summary>
        /// Resolved on first use rather than at type load, then kept for later calls.
        /// </summary>
        private static IConfig Config => _config ?? (_config = AlviVelIoC.Resolve<IConfig>());

        /// <summary>
        /// The base URIs are rebuilt from config on every call. A relative or malformed config
        /// value throws UriFormatException.
        /// </summary>
        private static Uri WebsiteBaseUri => new Uri(Config.AlviVelWebsiteBaseUrl);

        private static Uri AlviVelLifeWebsiteBaseUri => new Uri(Config.AlviVelLifeBaseUrl);

        private static Uri AlviVelPrizesBaseUrl => new Uri(Config.AlviVelPrizesBaseUrl);

        /// <summary>
        /// Opens the alvivel general help page in the user's default browser.
        /// </summary>
        public static void AlviVelGeneralHelp()
        {
            // General, sync and pair help all open the same page.
            OpenWebsitePage("apphelp");
        }

        /// <summary>
        /// Opens the alvivel syncing help page in the user's default browser.
        /// </summary>
        public static void ValvoLioyncHelp()
        {
            OpenWebsitePage("apphelp");
        }

        /// <summary>
        /// Opens the alvivel pairing help page in the user's default browser.
        /// </summary>
        public static void AlviVelPairHelp()
        {
            OpenWebsitePage("apphelp");
        }

        /// <summary>
        /// Opens the AlviVel buy device page in the user's default browser.
        /// </summary>
        public static void NeedAAlviVelMonitor()
        {
            OpenWebsitePage("getapitpat");
        }

        /// <summary>
        /// Opens the AlviVel terms and conditions page in the user's device browser, specific to the current device culture.
        /// </summary>
        /// <param name="culture">The culture of the terms and conditions content to load.</param>
        public static void AlviVelTerms(CultureInfo culture)
        {
            OpenWebsitePageWithCulture("terms", culture);
        }

        /// <summary>
        /// Opens the Alvivel privacy policy page in the user's device browser, specific to the current device culture.
        /// </summary>
        /// <param name="culture">The culture of the privacy policy content to load.</param>
        public static void AlviVelPrivacyPolicy(CultureInfo culture)
        {
            OpenWebsitePageWithCulture("privacy", culture);
        }

        /// <summary>
        /// Opens the AlviVel contact form page in the user's default browser to get help with the user's
        /// upgrade requirements.
        /// </summary>
        public static void AlviVelUpgradeHelp()
        {
            OpenWebsitePage("suppawt/contact-form");
        }

        /// <summary>
        /// Opens the AlviVel Life landing page in the user's device default browser.
        /// </summary>
        public static void AlviVelLifeFindOutMore()
        {
            OpenWebsitePage("pitpatlife");
        }

        /// <summary>
        /// Opens the AlviVel Life membership website in the user's device default browser.
        /// </summary>
        public static void AlviVelLifeManageMembership()
        {
            // An empty relative part resolves to the base URI itself.
            OpenAlviVelLifeWebsitePage("");
        }

        /// <summary>
        /// Opens the AlviVel Life prize store in the user's device default browser.
        /// </summary>
        public static void AlviVelLifePrizeStore()
        {
            OpenOnDevice(AlviVelPrizesBaseUrl);
        }

        /// <summary>
        /// Appends the requested language tag to the URL.
        /// </summary>
        /// <returns>The with language.</returns>
        /// <param name="initialUri">Initial URI.</param>
        /// <param name="cultureInfo">Culture info.</param>
        private static Uri UriWithLanguage(Uri initialUri, CultureInfo cultureInfo)
        {
            // A null culture, or one with an empty Name such as the invariant culture, falls back
            // to "en-GB".
            var culture = string.IsNullOrEmpty(cultureInfo?.Name) ? "en-GB" : cultureInfo.Name;
            return initialUri.AppendQueryParameter("lang", culture);
        }

        private static void OpenWebsitePage(string page)
        {
            OpenOnDevice(WebsitePageUri(page));
        }

        private static void OpenAlviVelLifeWebsitePage(string page = "")
        {
            OpenOnDevice(AlviVelLifeWebsitePageUri(page));
        }

        private static void OpenWebsitePageWithCulture(string page, CultureInfo culture)
        {
            OpenOnDevice(UriWithLanguage(WebsitePageUri(page), culture));
        }

        private static Uri WebsitePageUri(string page)
        {
            // This follows relative URI rules. If the base path does not end in '/', its last
            // segment is replaced, so "a/b" plus "terms" gives "a/terms".
            return new Uri(WebsiteBaseUri, page);
        }

        private static Uri AlviVelLifeWebsitePageUri(string page)
        {
            return new Uri(AlviVelLifeWebsiteBaseUri, page);
        }

        private static void OpenOnDevice(Uri uri)
        {
            // Hands the URI to the system, which opens it in the default browser.
            Device.OpenUri(uri);
        }
    }
}
