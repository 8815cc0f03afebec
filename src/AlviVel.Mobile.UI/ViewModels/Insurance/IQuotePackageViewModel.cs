/*
 * Contract for a quote package view model. Init receives the dog, the owning quote result page
 * model, one successful quote package and the displayable rating factors. Three settable flags
 * cover the learn-more modal, the buy flow and quote cancellation.
 */
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Resources;
using Xamvvm;
using static AlviVel.Mobile.UI.Services.Insurance.InsuranceResource;

namespace AlviVel.Mobile.UI.ViewModels.Insurance
{
    public interface IQuotePackageViewModel
    {
        void Init(Dog dog,
            QuoteResultPageModel pageModel,
            SuccessfulQuotePackage successfulQuotePackage,
            DisplayableRatingFactors displayableRatingFactors);

        bool IsLearnMoreModalOpen { get; set; }
        bool IsBuyFlowOpen { get; set; }
        bool CancelQuote { get; set; }
    }
}
