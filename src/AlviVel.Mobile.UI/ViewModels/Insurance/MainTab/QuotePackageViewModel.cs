/*
 * Pairs a premium and a standard QuoteViewModel for one successful quote package and exposes
 * combined flags over them. Init builds both children from the same inputs and decides whether the
 * conditional disclaimer shows. Each of the three flag properties reads true when either child's
 * flag is true. Any assignment to a flag clears it on both children, whatever value is assigned.
 * Until Init runs both children are null, and the flags read false.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab
{
    public class QuotePackageViewModel : ViewModel, IQuotePackageViewModel
    {
        private readonly IModalService _modalService;
        private readonly IInsuranceComponentService _insuranceComponentService;
        private readonly IConnectivity _connectivity;

        public QuotePackageViewModel(
            IModalService modalService,
            IInsuranceComponentService insuranceComponentService,
            IConnectivity connectivity
        )
        {
            _modalService = modalService;
            _insuranceComponentService = insuranceComponentService;
            _connectivity = connectivity;
        }
        
        public void Init(
            Dog dog, 
            QuoteResultPageModel pageModel, 
            SuccessfulQuotePackage successfulQuote, 
            DisplayableRatingFactors displayableRatingFactors
        )
        {
            // Both children get the same dog, page model, quote, services and rating factors. Only
            // the nested QuoteViewModel type differs.
            PremiumQuoteViewModel =
                new QuoteViewModel.Premium(dog, pageModel, successfulQuote, _modalService, _connectivity, _insuranceComponentService, displayableRatingFactors);

            StandardQuoteViewModel =
                new QuoteViewModel.Standard(dog, pageModel, successfulQuote, _modalService, _connectivity, _insuranceComponentService, displayableRatingFactors);

            // Merges the standard and premium selling points so that the asterisk check covers
            // both products.
            var keySellingPoints = successfulQuote.ProductModel.StandardProduct.KeySellingPoints;
            keySellingPoints.AddRange(successfulQuote.ProductModel.PremiumProduct.KeySellingPoints);
            
            // For example, points "Vet fees up to limit*" and "24/7 helpline" give true, because
            // one point contains "*".
            DisplayConditionalDisclaimer = keySellingPoints.Any(point => point.Contains("*"));
        }

        public bool DisplayConditionalDisclaimer
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool IsLearnMoreModalOpen
        {
            get => PremiumQuoteViewModel?.IsLearnMoreModalOpen == true || StandardQuoteViewModel?.IsLearnMoreModalOpen == true;
            // The assigned value is ignored. Setting true still sets both children's
            // IsLearnMoreModalOpen to false, so this works only as a close-everything switch.
            set
            {
                if (PremiumQuoteViewModel != null) PremiumQuoteViewModel.IsLearnMoreModalOpen = false;
                if (StandardQuoteViewModel != null) StandardQuoteViewModel.IsLearnMoreModalOpen = false;
            }
        }

        public bool IsBuyFlowOpen
        {
            
            get => PremiumQuoteViewModel?.IsBuyFlowOpen == true || StandardQuoteViewModel?.IsBuyFlowOpen == true;
            // Like IsLearnMoreModalOpen, this closes the buy flow on both children whatever value
            // is assigned.
            set
            {
                if (PremiumQuoteViewModel != null) PremiumQuoteViewModel.IsBuyFlowOpen = false;
                if (StandardQuoteViewModel != null) StandardQuoteViewModel.IsBuyFlowOpen = false;
            }
        }

        public bool CancelQuote 
        {
            get => PremiumQuoteViewModel?.CancelQuote == true || StandardQuoteViewModel?.CancelQuote == true;
            // Any assignment clears CancelQuote on both children. The getter reports true if
            // either child set it.
            set
            {
                if (PremiumQuoteViewModel != null) PremiumQuoteViewModel.CancelQuote = false;
                if (StandardQuoteViewModel != null) StandardQuoteViewModel.CancelQuote = false;
            }
        }
        public QuoteViewModel PremiumQuoteViewModel { get; set; }
        public QuoteViewModel StandardQuoteViewModel { get; set; }
    }
}
