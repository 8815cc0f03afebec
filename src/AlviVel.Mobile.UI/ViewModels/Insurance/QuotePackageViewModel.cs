/*
 * Wraps a premium and a standard QuoteViewModel built from one successful quote package, and
 * exposes modal, buy-flow and cancel flags combined across both. Init must run before the children
 * exist; until then both are null, each flag reads false and each setter does nothing. Each getter
 * ORs the two children's flags, so the wrapper reports true when either child is set, and each
 * setter clears that flag on every non-null child.
 */
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using Xamvvm;

namespace AlviVel.Mobile.UI.ViewModels.Insurance
{
    public class QuotePackageViewModel : BaseViewModel, IQuotePackageViewModel
    {
        private readonly IModalService _modalService;
        private readonly IInsuranceComponentService _insuranceComponentService;
        private readonly IConnectivity _connectivity;

        public QuotePackageViewModel(
            IModalService modalService,
            IInsuranceComponentService insuranceComponentService,
            IConnectivity connectivity)
        {
            _modalService = modalService;
            _insuranceComponentService = insuranceComponentService;
            _connectivity = connectivity;
        }

        public void Init(
            Dog dog,
            QuoteResultPageModel pageModel,
            QuoteResponse.SuccessfulQuotePackage successfulQuote,
            DisplayableRatingFactors displayableRatingFactors)
        {
            // Both children receive the same dog, page model, quote, rating factors and injected
            // services; only the nested type chosen differs between the two tiers.
            PremiumQuoteViewModel = new QuoteViewModel.Premium(
                dog,
                pageModel,
                successfulQuote,
                _modalService,
                _connectivity,
                _insuranceComponentService,
                displayableRatingFactors);

            StandardQuoteViewModel = new QuoteViewModel.Standard(
                dog,
                pageModel,
                successfulQuote,
                _modalService,
                _connectivity,
                _insuranceComponentService,
                displayableRatingFactors);
        }

        public bool IsLearnMoreModalOpen
        {
            // A null child counts as false, so with only Standard open this yields false || true =
            // true.
            get =>
                (PremiumQuoteViewModel?.IsLearnMoreModalOpen ?? false) ||
                (StandardQuoteViewModel?.IsLearnMoreModalOpen ?? false);

            // The assigned value is never read, so assigning true or false both clear the flag on
            // each existing child.
            set
            {
                if (!(PremiumQuoteViewModel is null))
                    PremiumQuoteViewModel.IsLearnMoreModalOpen = false;
                if (!(StandardQuoteViewModel is null))
                    StandardQuoteViewModel.IsLearnMoreModalOpen = false;
            }
        }

        public bool IsBuyFlowOpen
        {
            get =>
                (PremiumQuoteViewModel?.IsBuyFlowOpen ?? false) ||
                (StandardQuoteViewModel?.IsBuyFlowOpen ?? false);
            set
            {
                if (!(PremiumQuoteViewModel is null))
                    PremiumQuoteViewModel.IsBuyFlowOpen = false;
                if (!(StandardQuoteViewModel is null))
                    StandardQuoteViewModel.IsBuyFlowOpen = false;
            }
        }

        public bool CancelQuote
        {
            get =>
                (PremiumQuoteViewModel?.CancelQuote ?? false) ||
                (StandardQuoteViewModel?.CancelQuote ?? false);
            set
            {
                if (!(PremiumQuoteViewModel is null))
                    PremiumQuoteViewModel.CancelQuote = false;
                if (!(StandardQuoteViewModel is null))
                    StandardQuoteViewModel.CancelQuote = false;
            }
        }

        /// <summary>
        /// Both children are publicly settable, so the flag properties always act on whichever
        /// instances are current, whether or not Init created them.
        /// </summary>
        public QuoteViewModel PremiumQuoteViewModel { get; set; }
        public QuoteViewModel StandardQuoteViewModel { get; set; }
    }
}
