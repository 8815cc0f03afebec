/*
 * Maps each named help, legal, shop and subscription link to a URI and opens it through the
 * injected ILauncher. Website, membership and shop pages are relative paths resolved against base
 * URLs read from config, while a few destinations are fixed absolute addresses. Every public
 * method ends in OpenOnDevice, so the launcher is the single point where the device browser or app
 * is invoked.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.Utilities.Extensions;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.UI.OpenUrl
{
    public class OpenUrlService : IOpenUrlService
    {
        private readonly IConfig _config;
        private readonly ILauncher _launcher;

        public OpenUrlService(IConfig config, ILauncher launcher)
        {
            _config = config;
            _launcher = launcher;
        }

        /// <summary>
        /// Paths here have no leading slash. Under standard relative resolution they replace only
        /// the last segment of the base path, so the base URL needs a trailing slash to keep its
        /// full path.
        /// </summary>
        public async Task ContactUs() => await OpenWebsitePage("help/contact");

        public async Task GeneralHelp() => await OpenWebsitePage("apphelp");

        public async Task ForgotPasswordContactUs() => await OpenWebsitePage("app-forgotpassword-contactus");

        public async Task GpsAttachFlowContactUs() => await OpenWebsitePage("app-attachGPS-contactus");
        
        public async Task NeedAAlviVelMonitor() => await OpenWebsitePage("getapitpat");

        public async Task FoodNeedAAlviVelMonitor() => await OpenWebsitePage("app-food-getapitpat");
        
        public async Task DogProfileNeedAAlviVelMonitor() => await OpenWebsitePage("app-dogprofile-getapitpat");
        
        public async Task GpsAlviVelPurchaseLink() => await OpenWebsitePage("app-locationtab-nogpsdevicebuylink");

        public async Task NewAccountTerms() => await OpenWebsitePage("app-accountcreate-terms");

        public async Task NewAccountLegal() => await OpenWebsitePage("app-useraccount-viewterms");

        public async Task NewAccountPrivacyPolicy() => await OpenWebsitePage("app-accountcreate-privacy");

        /// <summary>
        /// Shop paths end in a slash and resolve against the configured shop base URL.
        /// </summary>
        public async Task Treats() => await OpenValvoLiohopPage("product/alvivel-treats/");

        public async Task NewStrap() => await OpenValvoLiohopPage("product/velcro-set/");

        public async Task NewBattery() => await OpenValvoLiohopPage("product/cr2032-battery-for-alvivel-2/");

        public async Task OnePageBuyJourney() => await OpenValvoLiohopPage("alvivel-dog-activity-monitor/");

        public async Task InsuranceFindOutMore() => await OpenWebsitePage("app-insurance-findoutmore");

        public async Task InsuranceContactUs() => await OpenWebsitePage("app-insurance-contactus");

        public async Task InsuranceStartClaim() => await OpenWebsitePage("app-insurance-startclaim");

        public async Task InsuranceVideoVet() => await OpenWebsitePage("app-insurance-videovet");

        /// <summary>
        /// Opens the configured prizes base URL itself, with no page appended.
        /// </summary>
        public async Task AlviVelLifePrizeStore() => await OpenOnDevice(AlviVelPrizesBaseUrl);

        public async Task AlviVelLifeVetVideoCall() => await OpenOnDevice(new Uri("https://firstvet.com/uk"));

        public async Task AlviVelLifeTerms(CultureInfo culture) => await OpenWebsitePageWithCulture("pitpatlife-terms", culture);

        /// <summary>
        /// Passing an empty relative path resolves to the membership base URI itself.
        /// </summary>
        public async Task AlviVelLifeManageMembership() => await OpenAlviVelLifeWebsitePage();

        /// <summary>
        /// Picks the store's own subscription page for the running platform, iOS or otherwise
        /// Android's store.
        /// </summary>
        public async Task SubscriptionManagementPage() => await OpenOnDevice(PlatformHelper.IsIOS
            ? new Uri(@"https://apps.apple.com/account/subscriptions")
            : new Uri(@"https://play.google.com/store/account/subscriptions"));

        /// <summary>
        /// Null, empty or whitespace input is ignored. Any other string must be an absolute URI, or
        /// the Uri constructor throws UriFormatException.
        /// </summary>
        public async Task OpenUrlUsingCommandParameter(string parameterUrl)
        {
            if (!string.IsNullOrWhiteSpace(parameterUrl))
            {
                await OpenOnDevice(new Uri(parameterUrl));
            }
        }

        public async Task OpenOnDevice(Uri uri) => await _launcher.OpenAsync(uri);
        
        private async Task OpenWebsitePage(string page) => await OpenOnDevice(WebsitePageUri(page));

        private async Task OpenAlviVelLifeWebsitePage(string page = "") => await OpenOnDevice(AlviVelLifeWebsitePageUri(page));

        private async Task OpenValvoLiohopPage(string page) => await OpenOnDevice(ValvoLiohopPageUri(page));

        private async Task OpenWebsitePageWithCulture(string page, CultureInfo culture) => await OpenOnDevice(UriWithLanguage(WebsitePageUri(page), culture));
        
        private Uri WebsitePageUri(string page) => new Uri(WebsiteBaseUri, page);

        private Uri AlviVelLifeWebsitePageUri(string page) => new Uri(AlviVelLifeWebsiteBaseUri, page);

        private Uri ValvoLiohopPageUri(string page) => new Uri(ValvoLiohopBaseUrl, page);
        
        private Uri UriWithLanguage(Uri initialUri, CultureInfo cultureInfo)
        {
            // A null culture or one with an empty Name, such as the invariant culture, falls back
            // to "en-GB". A culture of fr-FR sends "fr-FR".
            var language = string.IsNullOrEmpty(cultureInfo?.Name) ? "en-GB" : cultureInfo.Name;
            return initialUri.AppendQueryParameter("lang", language);
        }

        /// <summary>
        /// Base URIs are rebuilt from config on every access, so a malformed config value throws
        /// only when a page using it is opened.
        /// </summary>
        private Uri WebsiteBaseUri => new Uri(_config.AlviVelWebsiteBaseUrl);

        private Uri AlviVelLifeWebsiteBaseUri => new Uri(_config.AlviVelLifeBaseUrl);

        private Uri AlviVelPrizesBaseUrl => new Uri(_config.AlviVelPrizesBaseUrl);
        
        private Uri ValvoLiohopBaseUrl => new Uri(_config.ValvoLiohopBaseUrl);
    }
}
