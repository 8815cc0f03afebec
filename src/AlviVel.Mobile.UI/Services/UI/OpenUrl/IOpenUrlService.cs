/*
 * Contract that opens fixed destinations by name: contact and help pages, monitor purchase links,
 * account terms, legal and privacy pages, shop items, insurance and AlviVelLife pages, and
 * subscription management.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.UI.OpenUrl
{
    public interface IOpenUrlService
    {
        Task ContactUs();

        Task GeneralHelp();

        Task ForgotPasswordContactUs();

        Task GpsAttachFlowContactUs();

        Task NeedAAlviVelMonitor();

        Task FoodNeedAAlviVelMonitor();

        Task DogProfileNeedAAlviVelMonitor();

        Task GpsAlviVelPurchaseLink();

        Task NewAccountTerms();

        Task NewAccountLegal();

        Task NewAccountPrivacyPolicy();

        Task Treats();

        Task NewStrap();

        Task NewBattery();

        Task OnePageBuyJourney();

        Task InsuranceFindOutMore();

        Task InsuranceContactUs();

        Task InsuranceStartClaim();

        Task InsuranceVideoVet();

        Task AlviVelLifePrizeStore();

        Task AlviVelLifeVetVideoCall();

        /// <summary>
        /// This is the only named destination that takes an argument, a CultureInfo.
        /// </summary>
        Task AlviVelLifeTerms(CultureInfo culture);

        Task AlviVelLifeManageMembership();

        Task SubscriptionManagementPage();

        /// <summary>
        /// Opens a URL supplied as a command parameter string rather than a fixed destination.
        /// </summary>
        Task OpenUrlUsingCommandParameter(string parameterUrl);

        /// <summary>
        /// Takes an explicit Uri, unlike the parameterless named destinations above.
        /// </summary>
        Task OpenOnDevice(Uri uri);
    }
}
