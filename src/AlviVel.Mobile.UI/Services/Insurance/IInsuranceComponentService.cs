/*
 * Declares the insurance component service, with a settable Dog, Quote and Maybe revised quote, a
 * Launch taking a quote and its context, and calls to show pages one after another.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.Services.Insurance
{
    public interface IInsuranceComponentService : IComponentService
    {
        Dog Dog { get; set; }
        Quote Quote { get; set; }
        Maybe<Quote> MaybeRevisedQuote { get; set; }

        Task Launch(
            Dog dog, 
            Quote quote, 
            Maybe<Quote> revisedQuote, 
            ProductModel productModel, 
            DisplayableRatingFactors ratingFactors, 
            QuoteViewModel parent);

        Task ShowNextPageFromBase();
        Task ShowPage(InsuranceComponentPageModel pageModel, bool animate = true);
        /// <summary>
        /// T is constrained to ComponentContentBaseViewModel, a class, so the argument can default
        /// to null and callers may write GetPageModel&lt;SomeViewModel&gt;() with no instance.
        /// </summary>
        InsuranceComponentPageModel GetPageModel<T>(T componentContentViewModel = null) where T : ComponentContentBaseViewModel;
    }
}
