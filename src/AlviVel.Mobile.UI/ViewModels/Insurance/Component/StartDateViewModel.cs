/*
 * Lets the user choose a policy start date, then asks the insurance API for a fresh quote on that
 * date and sends the flow on according to the reply. Init converts the partner's IANA time zone
 * name into a TimeZoneInfo to set DateNow to today's date in that zone. ShowNextPage checks
 * connectivity and requests the quote for the current dog and product type. It then picks an alert
 * page, an error state, or the contact details page. A successful reply is kept in the inherited
 * MaybeRevisedQuote and RevisedProductModel, which the alert pages later read.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.UI.Resources;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Sdk.Configuration;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class StartDateViewModel : InsuranceComponentContentBaseViewModel, IStartDateViewModel, IShowNextInsurancePage
    {
        public Date StartDate
        {
            get => GetField<Date>();
            set
            {
                SetField(value);
                // The page is valid only while a date is chosen, so Reset, which sets null, also
                // makes it invalid again.
                IsValid = value != null;
            }
        }

        public Date DateNow
        {
            get => GetField<Date>();
            set => SetField(value);
        }

        readonly ITimeNow _timeNow;
        readonly IConnectivity _connectivity;
        readonly IInsuranceClientApi _insuranceClientApi;
        readonly ITimeZoneNameConverter _timeZoneNameConverter;

        public StartDateViewModel(
            ITimeNow timeNow,
            IConnectivity connectivity,
            IInsuranceClientApi insuranceClientApi,
            ITimeZoneNameConverter timeZoneNameConverter)
        {
            _timeNow = timeNow;
            _connectivity = connectivity;
            _insuranceClientApi = insuranceClientApi;
            _timeZoneNameConverter = timeZoneNameConverter;
        }

        protected override async Task Init()
        {
            PageTitle = InsuranceResources.BuyPolicyStartDateTitle;
            PageSubTitle = InsuranceResources.BuyPolicyStartDateSubtitle;

            // If the partner's zone name cannot be converted, Init throws here, and DateNow and
            // base.Init are never reached.
            var timeZoneInfo = new TimeZoneName(ProductModel.PartnerInfo.IanaTimeZoneName)
                .ToTimeZoneInfo(_timeZoneNameConverter)
                .OrThrow(() => new InvalidOperationException("No insurance partner timezone found."));

            // Today's date is taken in the partner's time zone rather than the device's.
            DateNow = _timeNow.DateNow(timeZoneInfo);

            await base.Init();
        }

        public async Task ShowNextPage(IInsuranceComponentService componentService)
        {
            // When offline, no quote is requested; the offline view is shown only if a PageModel
            // exists.
            if (!_connectivity.IsConnected)
            {
                PageModel?.SetUpOfflineViewWithAdditionalLoading();
                return;
            }

            // Dog and StartDate are assumed non-null here, which holds once the page is valid.
            var quoteResult = await _insuranceClientApi.RequestQuote(Dog!.Id, new QuoteRequest(Quote?.ProductType, StartDate!));

            // If the result carries no data, response is the default (null), so it falls to the
            // default case and shows the generic unable-to-quote error.
            var response = quoteResult.Data.Select(data => data.QuoteResponse).OrElseDefault();

            // Cases are tested top to bottom, so TooOldDeclinedToQuote is matched before
            // DeclinedToQuote.
            switch (response)
            {
                case SuccessfulQuote successfulQuote:
                    MaybeRevisedQuote = successfulQuote.Quote.ToMaybe();
                    RevisedProductModel = successfulQuote.ProductModel.ToMaybe();
                    await CompareQuotes(componentService);
                    break;
                case TooOldDeclinedToQuote _:
                    await componentService.ShowPage(componentService.GetPageModel<TooOldAlertViewModel>());
                    break;
                case DeclinedToQuote _:
                    await ShowServerError(true);
                    break;
                default:
                    await ShowServerError(false);
                    break;
            }
        }

        async Task CompareQuotes(IInsuranceComponentService componentService)
        {
            // The body runs only when a revised quote is present, as it is after the successful
            // case.
            await MaybeRevisedQuote.Do(async revisedQuote =>
            {
                // Price is compared first, so if both price and documents changed, only the price
                // alert is shown; in both alert branches the current Quote is left unchanged.
                if (revisedQuote.PricePerMonth != Quote!.PricePerMonth)
                {
                    await componentService.ShowPage(componentService.GetPageModel<PriceChangeAlertViewModel>());
                }
                else if (revisedQuote.FullPolicyWording != Quote.FullPolicyWording ||
                         revisedQuote.InsuranceProductInformationDocument != Quote.InsuranceProductInformationDocument)
                {
                    await componentService.ShowPage(componentService.GetPageModel<TermsChangeAlertViewModel>());
                }
                else
                {
                    // Only an identical quote is adopted directly, together with its revised
                    // product model, before moving on.
                    Quote = revisedQuote;
                    ProductModel = RevisedProductModel!.Value;
                    await componentService.ShowPage(componentService.GetPageModel<ContactDetailsViewModel>());
                }
            });
        }

        async Task ShowServerError(bool isDeclinedToQuote)
        {
            ServerErrorMessage = isDeclinedToQuote
                ? string.Format(InsuranceResources.DeclinedToQuoteText, Dog?.Name)
                : string.Format(InsuranceResources.UnableToQuoteText, Dog?.Name);

            // Loading is held for a minimum time before Failed, so the error does not flash up
            // immediately.
            ComponentState = ComponentState.Loading;
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);
            ComponentState = ComponentState.Failed;
        }

        public override void Reset()
        {
            base.Reset();
            StartDate = null;
        }
    }
}
