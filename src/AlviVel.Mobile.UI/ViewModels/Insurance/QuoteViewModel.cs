/*
 * Backs one insurance quote option, premium or standard, shown on a quote result page. Each nested
 * subclass takes its product, quote and key selling points from the shared quote package. The buy
 * command launches the purchase flow for the matching quote, and the learn-more command pushes a
 * modal that receives both quotes. Each command sets a flag before it opens anything. OnAppearing
 * reads and clears those flags. Without a connection it asks the page model to retry. With a
 * connection it pushes the learn-more modal, unless the page is reappearing after that modal or
 * the buy flow.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using Xamvvm;

namespace AlviVel.Mobile.UI.ViewModels.Insurance
{
    public abstract class QuoteViewModel : ViewModel
    {
        private readonly IModalService _modalService;
        private readonly IInsuranceComponentService _insuranceComponentService;
        private readonly DisplayableRatingFactors _displayableRatingFactors;
        private readonly IConnectivity _connectivity;
        private Dog Dog { get; }
        private QuoteResponse.SuccessfulQuotePackage QuoteResponse { get; }
        private QuoteResultPageModel PageModel { get; set; }

        public bool CancelQuote { get; set; } = false;
        public QuoteResponse.Quote Quote { get; set; }
        public Product Product { get; set; }
        public bool IsBuyFlowOpen { get; set; }
        public bool IsLearnMoreModalOpen { get; set; }
        public List<string> KeySellingPoints { get; set; }
        public ICommand BuyCommand { get; set; }
        public ICommand LearnMoreCommand { get; set; }

        protected QuoteViewModel(Dog dog, 
                                QuoteResultPageModel pageModel, 
                                QuoteResponse.SuccessfulQuotePackage quoteResponse, 
                                IModalService modalService, 
                                IInsuranceComponentService insuranceComponentService,
                                DisplayableRatingFactors displayableRatingFactors,
                                IConnectivity connectivity)
        {
            _modalService = modalService;
            _insuranceComponentService = insuranceComponentService;
            _displayableRatingFactors = displayableRatingFactors;
            Dog = dog;
            _connectivity = connectivity;

            PageModel = pageModel;
            QuoteResponse = quoteResponse;
            // Starts as an empty list, and each subclass constructor then replaces it with a copy
            // of its product's points.
            KeySellingPoints = new List<string>();

            // The command parameter o is ignored by both commands.
            BuyCommand = BaseCommand.FromTask(async o => await PushBuyFlow(), null);
            LearnMoreCommand = BaseCommand.FromTask(async o => await PushLearnMoreModal(), null);
        }

        private async Task PushLearnMoreModal()
        {
            // The flag is set before the push, so when the page reappears after the modal,
            // OnAppearing skips pushing the modal again.
            IsLearnMoreModalOpen = true;

            // The bool tells the modal whether this is the premium option. Both quotes are passed
            // whichever one this view model shows.
            await _modalService.Push<LearnMorePageModel>(pm => pm.Init(
                QuoteResponse.ProductModel,
                this is Premium,
                QuoteResponse.QuotePackage.Premium,
                QuoteResponse.QuotePackage.Standard));
        }

        private async Task PushBuyFlow()
        {
            IsBuyFlowOpen = true;

            // The quote is chosen by runtime type, not from the settable Quote property, so a
            // change to Quote does not change what is bought.
            var quote = this is Premium
                ? QuoteResponse.QuotePackage.Premium
                : QuoteResponse.QuotePackage.Standard;

            await _insuranceComponentService.Launch(Dog, quote, Maybe<QuoteResponse.Quote>.Nothing, QuoteResponse.ProductModel, _displayableRatingFactors, this);
        }

        public override async void OnAppearing()
        {
            // The flags are captured before they are cleared. For example, on return from the buy
            // flow this is true, so no modal is pushed, but the next appearance finds both flags
            // false and pushes it.
            var returningFromFlow = IsLearnMoreModalOpen || IsBuyFlowOpen;
            IsLearnMoreModalOpen = false;
            IsBuyFlowOpen = false;

            // The connection is checked before the flow flags, so retry runs even on a return from
            // a flow. The flags have already been cleared by then.
            if (!_connectivity.IsConnected)
            {
                PageModel.RetryCommand.Execute(null);
                return;
            }

            // With a connection, the learn-more modal is pushed, except on the return from that
            // modal or from the buy flow.
            if (returningFromFlow)
            {
                return;
            }

            await _modalService.Push<LearnMorePageModel>(pm => pm.Init(
                QuoteResponse.ProductModel,
                this is Premium,
                QuoteResponse.QuotePackage.Premium,
                QuoteResponse.QuotePackage.Standard));
        }

        public class Premium : QuoteViewModel
        {
            /// <summary>
            /// Connectivity comes before the insurance service in this parameter list, but it is
            /// passed last to the base constructor.
            /// </summary>
            public Premium(Dog dog, 
                QuoteResultPageModel pageModel,
                QuoteResponse.SuccessfulQuotePackage quoteResponse, 
                IModalService modalService, 
                IConnectivity connectivity,
                IInsuranceComponentService insuranceComponentService, DisplayableRatingFactors displayableRatingFactors) : base(
                dog,
                pageModel,
                quoteResponse,
                modalService,
                insuranceComponentService,
                displayableRatingFactors,
                connectivity)
            {
                PageModel = pageModel;
                Product = quoteResponse.ProductModel.PremiumProduct;
                Quote = quoteResponse.QuotePackage.Premium;
                // Building a new list means later edits to KeySellingPoints leave the product's
                // own list unchanged. A null list on the product throws here.
                KeySellingPoints = new List<string>(Product.KeySellingPoints);
            }
        }

        public class Standard : QuoteViewModel
        {
            /// <summary>
            /// Takes the same parameter order as Premium, and it differs from the base order in the
            /// same way.
            /// </summary>
            public Standard(Dog dog,
                QuoteResultPageModel pageModel,
                QuoteResponse.SuccessfulQuotePackage quoteResponse, 
                IModalService modalService,
                IConnectivity connectivity,
                IInsuranceComponentService insuranceComponentService, DisplayableRatingFactors displayableRatingFactors) : base(dog,
                    pageModel,
                    quoteResponse, 
                    modalService,
                    insuranceComponentService, 
                    displayableRatingFactors,
                    connectivity)
            {
                PageModel = pageModel;
                Product = quoteResponse.ProductModel.StandardProduct;
                Quote = quoteResponse.QuotePackage.Standard;
                // Copies the standard product's points, the same way as in Premium.
                KeySellingPoints = new List<string>(Product.KeySellingPoints);
            }
        }
    }
}
